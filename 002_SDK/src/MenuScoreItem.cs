/*
 * Fills one ranking row from a RankingScoreRecord, formatting rank and score through localized
 * format strings, or blanks all three fields when the record is null.
 */
using UnityEngine;

public class MenuScoreItem : MonoBehaviour {
	public SpriteText	txRank;
	public SpriteText	txScore;
	public SysFontText	sftName;

	public void SetRecord(RankingScoreRecord rec)
	{
		if( rec != null ) {
			txRank.Text = string.Format(Text.Get("RANKING_FORMAT_RANK"), rec.rank);
			txScore.Text = string.Format(Text.Get("RANKING_FORMAT_SCORE"), rec.score);
			sftName.SetText(rec.name);
		}
		else {
			txRank.Text = string.Empty;
			txScore.Text = string.Empty;
			sftName.SetText(string.Empty);
		}
	}
	
	public void Release()
	{
		sftName.SetText( null );
	}
}
