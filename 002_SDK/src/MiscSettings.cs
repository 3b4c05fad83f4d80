using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Settings loaded once from a key=value master file by Initialize; fields stay null until their
/// key is read, so callers must handle null arrays.
/// </summary>
public static class MiscSettings
{
	public static string[] ArcherUpgradeID;

	public static string[] ArcherNeme;

	public static string[] ArcherUpgradeDescription;

	public static string[] ArcherLvMaxDescription;

	public static string ArcherAttackRateBaseID;

	public static string ArcherPowerID;

	public static string ArcherSpeedID;

	public static string ArcherCorpsID;

	public static string ArcherCastleHPID;

	public static string ArcherMoraleID;

	public static string[] SkillUpgradeID;

	public static string[] SkillDeckSetDescription;

	public static string[] SkillLvMaxDescription;

	public static string[] SkillHelpDialog;

	public static string[] SkillHelpURL;

	public static int[] SkillRegion;

	public static int[] SkillGuideLine;

	public static string[] BossGroupNormal;

	public static string[] InitialSkills;

	public static string[] ForwardJumpGroup;

	public static string[] RegionJumpGroup;

	public static string[] SakuGroup;

	/// <summary>
	/// Lateral offsets for reinforcements in spawn order: centre first, then alternating -2/+2,
	/// -4/+4 out to ±12, giving 13 slots.
	/// </summary>
	public static int[] PosTable_ReinforceFormation = new int[]
	{
		0,
		-2,
		2,
		-4,
		4,
		-6,
		6,
		-8,
		8,
		-10,
		10,
		-12,
		12
	};

	public static Dictionary<BossSkillType, int[]> BossSkillExtFormation = new Dictionary<BossSkillType, int[]>();

	public static Dictionary<int, string> BossGroupWeek = new Dictionary<int, string>(8);

	public static int TutorialStage = 10;

	public static string AkechiDirectoryName = "akechi";

	public static string HugeShipEfxDirectoryName = "fune";

	public static string HugeShipEfxAnimationName = "enemy2001_attack2_fune_ssa";

	public static string TakedaToppuCallEfxAnimationName = "enemy1007_attack3_2_takeda_ssa";

	public static string HouheiEfxDirectoryName = "houhei";

	public static string HouheiEfxAnimationName = "enemy21_bomb_houhei_ssa";

	/// <summary>
	/// Returns 0 on success and 1 only when the file cannot be read; a malformed number throws from
	/// Convert.ToInt32 instead of returning an error code.
	/// </summary>
	public static int Initialize(string path)
	{
		string text;
		if (!IOMasterFile.FileRead(path, out text))
		{
			return 1;
		}
		char[] separator = new char[]
		{
			','
		};
		TextReader textReader = new StringReader(text);
		try
		{
			string text2;
			while ((text2 = textReader.ReadLine()) != null)
			{
				// Lines starting with '#' are comments; empty lines fall through and are dropped
				// because they contain no '='.
				if (text2.Length <= 0 || text2[0] != '#')
				{
					// Only the first '=' splits key from value, so a value may itself contain '='.
					int num = text2.IndexOf('=');
					if (num >= 0)
					{
						string a = text2.Substring(0, num);
						string text3 = text2.Substring(num + 1);
						if (text3 == null)
						{
							text3 = string.Empty;
						}
						// Array keys with an empty value are ignored and keep their previous
						// contents, while the plain string keys below accept an empty value.
						if (a == "ARCHER_UPGRADEID" && text3.Length > 0)
						{
							MiscSettings.ArcherUpgradeID = text3.Split(separator);
						}
						else if (a == "ARCHER_NAME" && text3.Length > 0)
						{
							MiscSettings.ArcherNeme = text3.Split(separator);
						}
						else if (a == "ARCHER_UPGRADEDESCRIPTION" && text3.Length > 0)
						{
							MiscSettings.ArcherUpgradeDescription = text3.Split(separator);
						}
						else if (a == "ARCHER_LVMAXDESCRIPTION" && text3.Length > 0)
						{
							MiscSettings.ArcherLvMaxDescription = text3.Split(separator);
						}
						else if (a == "ARCHER_POWER_ID")
						{
							MiscSettings.ArcherPowerID = text3;
						}
						else if (a == "ARCHER_SPEED_ID")
						{
							MiscSettings.ArcherSpeedID = text3;
						}
						else if (a == "ARCHER_CORPS_ID")
						{
							MiscSettings.ArcherCorpsID = text3;
						}
						else if (a == "ARCHER_CASTLEHP_ID")
						{
							MiscSettings.ArcherCastleHPID = text3;
						}
						else if (a == "ARCHER_MORALE_ID")
						{
							MiscSettings.ArcherMoraleID = text3;
						}
						else if (a == "ARCHER_ATTACKRATE_BASEID")
						{
							MiscSettings.ArcherAttackRateBaseID = text3;
						}
						else if (a == "SKILL_UPGRADEID" && text3.Length > 0)
						{
							MiscSettings.SkillUpgradeID = text3.Split(separator);
						}
						else if (a == "SKILL_DECKSETDESCRIPTION" && text3.Length > 0)
						{
							MiscSettings.SkillDeckSetDescription = text3.Split(separator);
						}
						else if (a == "SKILL_LVMAXDESCRIPTION" && text3.Length > 0)
						{
							MiscSettings.SkillLvMaxDescription = text3.Split(separator);
						}
						else if (a == "SKILL_HELP_DIALOG" && text3.Length > 0)
						{
							MiscSettings.SkillHelpDialog = text3.Split(separator);
						}
						else if (a == "SKILL_HELP_URL" && text3.Length > 0)
						{
							MiscSettings.SkillHelpURL = text3.Split(separator);
						}
						else if (a == "SKILL_REGION" && text3.Length > 0)
						{
							// Every element must be an integer; "1, 2" has a leading space that
							// Convert.ToInt32 tolerates, but an empty element such as "1,,2"
							// throws.
							string[] array = text3.Split(separator);
							MiscSettings.SkillRegion = new int[array.Length];
							for (int i = 0; i < array.Length; i++)
							{
								MiscSettings.SkillRegion[i] = Convert.ToInt32(array[i]);
							}
						}
						else if (a == "SKILL_GUIDELINE" && text3.Length > 0)
						{
							string[] array2 = text3.Split(separator);
							MiscSettings.SkillGuideLine = new int[array2.Length];
							for (int j = 0; j < array2.Length; j++)
							{
								MiscSettings.SkillGuideLine[j] = Convert.ToInt32(array2[j]);
							}
						}
						else if (a == "SKILL_EXT_FORMATION" && text3.Length > 0)
						{
							// Format is TYPE,n1,n2,...; the first element names the boss skill and
							// the rest become its offsets, e.g. "X,0,2,-2" gives {0,2,-2}.
							string[] array3 = text3.Split(separator);
							BossSkillType bossSkillType = GameTypeHelper.ToBossSkillType(array3[0]);
							if (bossSkillType != BossSkillType.INVALID)
							{
								int[] array4 = new int[array3.Length - 1];
								for (int k = 0; k < array3.Length - 1; k++)
								{
									array4[k] = Convert.ToInt32(array3[k + 1]);
								}
								// Dictionary.Add throws if the same boss skill type appears twice,
								// or if Initialize runs twice without clearing the dictionary.
								MiscSettings.BossSkillExtFormation.Add(bossSkillType, array4);
							}
						}
						else if (a == "TUTORIALSTAGE" && text3.Length > 0)
						{
							MiscSettings.TutorialStage = Convert.ToInt32(text3);
						}
						else if (a == "INITIAL_SKILL" && text3.Length > 0)
						{
							MiscSettings.InitialSkills = text3.Split(separator);
						}
						else if (a == "HUGESHIP_EFXDIRECTORYNAME")
						{
							MiscSettings.HugeShipEfxDirectoryName = text3;
						}
						else if (a == "FORWARDJUMPGROUP" && text3.Length > 0)
						{
							MiscSettings.ForwardJumpGroup = text3.Split(separator);
						}
						else if (a == "REGIONJUMPGROUP" && text3.Length > 0)
						{
							MiscSettings.RegionJumpGroup = text3.Split(separator);
						}
						else if (a == "SAKUGROUP" && text3.Length > 0)
						{
							MiscSettings.SakuGroup = text3.Split(separator);
						}
						else if (a == "HOUHEI_EFXDIRECTORYNAME")
						{
							MiscSettings.HouheiEfxDirectoryName = text3;
						}
						else if (a == "BOSSGROUP_NORMAL")
						{
							// Unlike the other array keys, an empty value is accepted here and
							// yields a one-element array holding an empty string.
							string[] array5 = text3.Split(separator);
							MiscSettings.BossGroupNormal = new string[array5.Length];
							for (int l = 0; l < array5.Length; l++)
							{
								MiscSettings.BossGroupNormal[l] = array5[l];
							}
						}
						else if (a == "BOSSGROUP_WEEK")
						{
							// Format is key,group; lines with fewer than two elements are skipped,
							// and a repeated key throws from Dictionary.Add.
							string[] array6 = text3.Split(separator);
							if (array6.Length >= 2)
							{
								int key = Convert.ToInt32(array6[0]);
								MiscSettings.BossGroupWeek.Add(key, array6[1]);
							}
						}
					}
				}
			}
		}
		finally
		{
			if (textReader != null)
			{
				((IDisposable)textReader).Dispose();
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns -1 when the id is absent; throws if SKILL_UPGRADEID was never loaded, since there is
	/// no null check here.
	/// </summary>
	public static int SkillIndexFromID(string id)
	{
		for (int i = 0; i < MiscSettings.SkillUpgradeID.Length; i++)
		{
			if (MiscSettings.SkillUpgradeID[i] == id)
			{
				return i;
			}
		}
		return -1;
	}

	public static int ArcherUpgradeIndexFromID(string id)
	{
		for (int i = 0; i < MiscSettings.ArcherUpgradeID.Length; i++)
		{
			if (MiscSettings.ArcherUpgradeID[i] == id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Null-safe membership test: an unloaded group list means no group matches.
	/// </summary>
	public static bool ContainsForwardJump(string groupid)
	{
		if (MiscSettings.ForwardJumpGroup == null)
		{
			return false;
		}
		for (int i = 0; i < MiscSettings.ForwardJumpGroup.Length; i++)
		{
			if (MiscSettings.ForwardJumpGroup[i] == groupid)
			{
				return true;
			}
		}
		return false;
	}

	public static bool ContainsRegionJump(string groupid)
	{
		if (MiscSettings.RegionJumpGroup == null)
		{
			return false;
		}
		for (int i = 0; i < MiscSettings.RegionJumpGroup.Length; i++)
		{
			if (MiscSettings.RegionJumpGroup[i] == groupid)
			{
				return true;
			}
		}
		return false;
	}

	public static bool ContainsSakuGroup(string groupid)
	{
		if (MiscSettings.SakuGroup == null)
		{
			return false;
		}
		for (int i = 0; i < MiscSettings.SakuGroup.Length; i++)
		{
			if (MiscSettings.SakuGroup[i] == groupid)
			{
				return true;
			}
		}
		return false;
	}
}
