/*
 * Sets the animation of the PackedSprite on the same object from current game state, with one rule
 * per Mode. The value and data fields act as a slot index, master ID or key, depending on the
 * mode. Refresh asks sprite_refresh for an animation name. sprite_refresh reads App.currentPlayer,
 * App.gameSession, App.loginPlayer and master tables, and returns a name, or null to leave the
 * sprite unchanged. Start only marks the component ready, so OnEnable refreshes on re-activations
 * but not on the first one. ChildsRefresh refreshes every such component under a given GameObject
 * at once.
 */
using UnityEngine;

using CommonParts;//共通パーツ

/// <summary>
/// PackedSprite用拡張クラス
/// </summary>
[RequireComponent(typeof(PackedSprite))]//PackedSpriteは必須
[AddComponentMenu("LKComponent/PackedSprite(with GameStatusSprite)")]
public class GameStatusSprite : MonoBehaviour
{
	/// <summary>
	/// モード指定
	/// </summary>
	public enum Mode
	{
		/// <summary>
		/// Members after Game_FieldGate take implicit values 11, 12 and so on, and Unity stores the
		/// chosen mode as that integer. Inserting a member mid-list would shift the mode saved on
		/// existing objects. None, both AchievementBonus modes and CampfireCoin have no case, so
		/// they return null and never change the sprite.
		/// </summary>
		None = 0,

		/// <summary>アーチャーレベル上げ通貨種別</summary>
		Upgrade_ArcherCurrencyType = 1,

		/// <summary>スキルレベル上げ通貨種別</summary>
		Upgrade_SkillCurrencyType = 2,

		/// <summary>装備スロット</summary>
		SkillDeck_Set = 3,

		/// <summary>通貨店組</summary>
		Shop_CurrencyType = 4,

		/// <summary>ログインボーナス(アイコン)</summary>
		LoginBonus_BonusIcon = 5,

		/// <summary>実績ボーナス(Facebook)</summary>
		AchievementBonus_Facebook = 6,

		/// <summary>実績ボーナス(ツイッター)</summary>
		AchievementBonus_Twitter = 7,

		/// <summary>レベルロック(スキルレベルアップ)</summary>
		Upgrade_SkillLocked = 8,

		/// <summary>ログインボーナス(チェックマーク)</summary>
		LoginBonus_BonusCheckMark = 9,

		/// <summary>フィールドゲート(場面切り替え)</summary>
		Game_FieldGate = 10,

		/// <summary>エネルギー購入店組</summary>
		Shop_EnergyChargeCurrencyType,

		/// <summary>ボス出現</summary>
		Stage_BossAvailable,

		/// <summary>装備セットボタンのロック/アンロック</summary>
		Upgrade_SkillSetLocked,

		/// <summary>経験値購入店組</summary>
		Shop_ExpChargeCurrencyType,

		/// <summary> キャラ選択スクリーンのボタン類のロック/アンロック </summary>
		SetUnit_SetLocked,

		/// <summary>キャラ選択スクリーンの選択中表示</summary>
		SetUnit_UnitSelect,

		/// <summary> タイトル画面コピーライト </summary>
		Title_Copyright,

		/// <summary> グル招待ロゴ </summary>
		Title_InviteLogo,

		/// <summary> 金額表示ボタンのフォント </summary>
		Set_CharacterChargeCurrencyType,
		
		/// <summary> ステージタイプ </summary>
		Stage_StageType,
		
		/// <summary> キャンプファイアー用 </summary>
		CampfireCoin,
		
		/// <summary>ソーシャルプラットフォームアイコン</summary>
		SocialPlatformIcon,

		/// <summary> グルおすすめ</summary>
		Title_Recommend,

	}

	/// <summary>
	/// モード
	/// </summary>
	public Mode mode;

	/// <summary>
	/// 整数データ
	/// マスタデータID等
	/// </summary>
	public int value;

	/// <summary>
	/// 文字列データ
	/// </summary>
	public string data;

	// 初期化済みかどうか
	bool isInitialize = false;

	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		// Unity runs OnEnable before Start on first activation, so the flag is still false then
		// and that first enable does no refresh.
		this.isInitialize = true;
	}

	/// <summary>
	/// アクティベート
	/// </summary>
	public void OnEnable()
	{
		if (this.isInitialize)
		{
			// Re-syncs the sprite with any state that changed while the object was inactive.
			this.Refresh();
		}
	}

	/// <summary>
	/// 状態更新
	/// </summary>
	public void Refresh()
	{
		// Null means no rule applied or data was missing, and the current animation is kept.
		string anim_name = sprite_refresh();
		// アニメーション名がnullの場合は何もしない
		if (anim_name != null)
		{
			// PackedSprite取得
			PackedSprite sprite = GetComponent<PackedSprite>();
			if (sprite != null)
			{
				// アニメーション再生
				sprite.PlayAnim(anim_name);
			}
		}
	}

	/// <summary>
	/// プレイヤーレベル依存のSprite更新
	/// </summary>
	string sprite_refresh()
	{
		// Player and session are read once here and may be null; each case checks only what it
		// uses.
		GameSession gsession = App.gameSession;
		Player player = App.currentPlayer;
		string anim_name = null;

		switch (this.mode)
		{
			// アーチャーレベルアップ通貨種別
			case Mode.Upgrade_ArcherCurrencyType:
			{
				if (player != null)
				{
					// アーチャーレベルアップ状況反映
					Upgrade upgrade = player.UpgradeArcher(this.data);
					if (upgrade == null)
					{
						break;
					}
					{
						// At max level there is no next cost, so the name stays null. Otherwise
						// the loop finds the parameter row for the next level: for level 3,
						// lvlimit is 4 and the row with level 4 decides. A soft or hard currency
						// expType picks the name; any other type leaves null.
						if (upgrade.level < MasterArcherLevelUp.GetMaxLevel(upgrade.id))
						{
							MasterArcherLevelUp lvdata = MasterArcherLevelUp.Get(upgrade.id);
							int lvlimit = upgrade.level + 1;
							for (int i = 0; i < lvdata.parameter.Length; i++)
							{
								if (lvdata.parameter[i].level == lvlimit)
								{
									if (lvdata.parameter[i].expType == ItemType.SOFTCURRENCY)
									{
										anim_name = "SoftCurrency";
									}
									else if (lvdata.parameter[i].expType == ItemType.HARDCURRENCY)
									{
										anim_name = "HardCurrency";
									}
									break;
								}
							}
						}
					}
				}
				break;
			}

			// スキルアップ通貨種別
			case Mode.Upgrade_SkillCurrencyType:
			{
				if (player != null)
				{
					// スキルレベルアップ状況反映
					Upgrade upgrade = player.UpgradeSkill(this.data);
					if (upgrade == null)
					{
						break;
					}
					{
						// Same next-level currency lookup as the archer case, using the skill
						// level-up tables.
						if (upgrade.level < MasterSkillLevelUp.GetMaxLevel(upgrade.id))
						{
							MasterSkillLevelUp lvdata = MasterSkillLevelUp.Get(upgrade.id);
							int lvlimit = upgrade.level + 1;
							for (int i = 0; i < lvdata.parameter.Length; i++)
							{
								if (lvdata.parameter[i].level == lvlimit)
								{
									if (lvdata.parameter[i].expType == ItemType.SOFTCURRENCY)
									{
										anim_name = "SoftCurrency";
									}
									else if (lvdata.parameter[i].expType == ItemType.HARDCURRENCY)
									{
										anim_name = "HardCurrency";
									}
									break;
								}
							}
						}
					}
				}
				break;
			}

			// 装備スロットに格納したキャラのアイコン
			case Mode.SkillDeck_Set:
			{
				if (player != null)
				{
					// 装備スロットの情報反映
					string id = player.deckSet[this.value];
					// value is the deck slot index. An empty slot shows "none", and a filled slot
					// plays an animation named exactly as the stored character ID, so the sprite
					// needs one animation per ID.
					if (string.IsNullOrEmpty(id))
					{
						anim_name = "none";
					}
					else
					{
						anim_name = id;
					}
				}
				break;
			}

			// IAP用
			case Mode.Shop_CurrencyType:
			{
				// ここだけでは売り切れかどうかの判定は出来ないので注意してください
				
				int shop_position = this.value;
				MasterCurrencyShop mcs = MasterCurrencyShop.GetFromShopPositon(shop_position);

				if (mcs != null)
				{
					// 購入IDを使用して課金タイプと引き換える
					MasterPurchase mp;
					// While a campaign is active for this shop entry, its campaign purchase ID
					// decides the currency icon instead of the normal one.
					if(MenuEtcetera.IsCurrencyShopCampaign(mcs))
					{
						mp = MasterPurchase.Get(mcs.campaign_purchase_id);
					}
					else
					{
						mp = MasterPurchase.Get(mcs.purchase_id);
					}

					//課金タイプを、装飾用画像と紐付け
					if(mp != null)
					{
						if(mp.type == MasterPurchase.SKUType.SoftCurrency)
						{
							anim_name = "SoftCurrency";
						}
						else if(mp.type == MasterPurchase.SKUType.HardCurrency)
						{
							anim_name = "HardCurrency";
						}
					}
				}
				
				break;
			}

			// エネルギー全回復elements用
			case Mode.Shop_EnergyChargeCurrencyType:
			{
				MasterItem mi = MasterItem.Get(App.GAME_ENERGYFULLCHARGE_SERVERNOTIFY_ITEMID);

				//課金タイプを、装飾用画像と紐付け
				if(mi != null)
				{
					// Hard currency is tested first, so an item priced in both currencies shows
					// HardCurrency; an item with neither price returns null.
					if(mi.price.hardCurrency > 0)
					{
						anim_name = "HardCurrency";
					}
					else if(mi.price.softCurrency > 0)
					{
						anim_name = "SoftCurrency";
					}
				}
				break;
			}


			// 経験値コンプ用
			case Mode.Shop_ExpChargeCurrencyType:
			{
				MasterItem mi = MasterItem.Get(App.GAME_EXPCHARGE_ITEMID);

				//課金タイプを、装飾用画像と紐付け
				if(mi != null)
				{
					if(mi.price.hardCurrency > 0)
					{
						anim_name = "HardCurrency";
					}
					else if(mi.price.softCurrency > 0)
					{
						anim_name = "SoftCurrency";
					}
				}
				break;
			}


			// ログインボーナスアイコン
			case Mode.LoginBonus_BonusIcon:
			{
				// 連続ログインボーナスマスタから情報取得
				MasterLoginBonus mlb = MasterLoginBonus.Get(this.value);
				if (mlb == null)
				{
					break;
				}

				// ボーナスアイテムの情報取得
				MasterItem item = MasterItem.Get(mlb.itemProb[0].item_id);
				if (item == null)
				{
					break;
				}

				// アイテムの種類によりアイコン情報を変更
				if (item.type == ItemType.SOFTCURRENCY)
				{
					anim_name = "softcurrency";
				}
				else if (item.type == ItemType.HARDCURRENCY)
				{
					anim_name = "hardcurrency";
				}
				else if (item.type == ItemType.ENERGY)
				{
					anim_name = "energy";
				}

				break;
			}

			// ログインボーナスタグマーク
			case Mode.LoginBonus_BonusCheckMark:
			{
				if (player == null)
				{
					break;
				}

				// 連続ログイン日数を計算する
				int day = MenuEtcetera.CalculateLoginBonusChainDay(player);

				// A chain below one day means no current streak, so nothing changes.
				if (day < 1)
				{
					break;
				}

				// 7日以上は7日内で計算する
				day = ((day-1) % MasterLoginBonus.MaxDay) + 1;

				// 条件で分岐
				anim_name = "unchecked";
				// After wrapping, day runs from 1 to MaxDay; with the 7 days noted above, day 9
				// becomes ((9-1)%7)+1 = 2. value is this mark's day: on day 2, mark 1 shows
				// checked, mark 2 shows play and mark 3 stays unchecked.
				if (day == this.value)
				{
					// 本日
					anim_name = "play";
				}
				else if (day > this.value)
				{
					// 過去の日数
					anim_name = "checked";
				}

				break;
			}

			case Mode.Upgrade_SkillSetLocked:
			{
				if (player != null)
				{
					// スキルレベルアップ状況反映
					Upgrade upgrade = player.UpgradeSkill(this.data);
					if (upgrade == null)
					{
						break;
					}
					// Reads the lock flag stored on the player's upgrade record, not a level
					// comparison as in Upgrade_SkillLocked.
					if (upgrade.locked)
					{
						anim_name = "locked";
					}
					else
					{
						anim_name = "none";
					}
				}
				break;
			}

			case Mode.Upgrade_SkillLocked:
			{
				if (player != null)
				{
					// スキルレベルアップ状況反映
					Upgrade upgrade = player.UpgradeSkill(this.data);
					if (upgrade == null)
					{
						break;
					}

					// スキルアップデータ取得
					MasterSkillLevelUp skillUpData = MasterSkillLevelUp.Get(upgrade.id);
					if (skillUpData == null)
					{
						break;
					}

					bool bLocked = true;

					// 必要レベル
					MasterSkillLevelUp.Parameter skillLevelParam = skillUpData.Get(upgrade.level);
					// The unlock level comes from the parameter row for the skill's current level;
					// with no such row the sprite is left unchanged.
					if(skillLevelParam == null)
					{
						break;
					}

					// プレイヤーレベルがスキルレベルに足りていない場合はロックされている
					if(player.level >= skillLevelParam.unlockLevel)
					{
						bLocked = false;
					}

					if (bLocked)
					{
						anim_name = "locked";
					}
					else
					{
						anim_name = "none";
					}
				}
				break;
			}


			// 場面（フィールド）
			case Mode.Game_FieldGate:
			{
				// gateLevel 0 to 3 maps to l1 to l4; any other value, including 4 or more and
				// negatives, shows l5.
				if (gsession != null)
				{
					// ステージの章によりフィールド変更
					switch (gsession.gateLevel)
					{
						case 0:
						{
							anim_name = "l1";
							break;
						}
						case 1:
						{
							anim_name = "l2";
							break;
						}
						case 2:
						{
							anim_name = "l3";
							break;
						}
						case 3:
						{
							anim_name = "l4";
							break;
						}
						default:
						{
							anim_name = "l5";
							break;
						}
					}
				}
				break;
			}

			// ボス
			case Mode.Stage_BossAvailable:
			{
				if(gsession != null)
				{
					// The boss animation is named by the master enemy's animationID. A missing
					// enemy or unavailable boss plays "None", spelled with a capital N unlike the
					// "none" used by other modes.
					if (gsession.IsAvailableBoss)
					{
						// ボスと入れ替えるテクスチャを貼り付ける
						MasterEnemy m_enemy = gsession.GetBossMasterEnemy();
						if(m_enemy==null)
						{
							anim_name = "None";
							break;
						}
						anim_name = m_enemy.animationID;
					}
					else
					{
						anim_name = "None";
					}
				}
				break;
			}

			case Mode.Title_Copyright:
			{
				if(App.loginPlayer != null)
				{
					anim_name = "all";
					// Only the three listed sub-markets get "wakuwaku"; every other market shows
					// "all". Nothing is set until a login player exists.
					if(App.subMarketType == MarketType.WAKUWAKU_APPSTORE ||
					   App.subMarketType == MarketType.WAKUWAKU_AMAZONAPPSTORE ||
					   App.subMarketType == MarketType.WAKUWAKU_WINDOWSSTORE)
						anim_name = "wakuwaku";
				}
				break;
			}

			case Mode.Title_InviteLogo:
			{
				// codeLanguage must match these strings exactly; any other code, or null, falls
				// through to "en".
				if(App.loginPlayer != null)
				{
					// 日本語
					if(App.loginPlayer.codeLanguage == "ja")
					{
						anim_name = "ja";
					}
					// 繁体字中国語
					else if(App.loginPlayer.codeLanguage == "zh-hant")
					{
						anim_name = "zh-hant";
					}
					// ドイツ語
					else if(App.loginPlayer.codeLanguage == "de")
					{
						anim_name = "de";
					}
					// スペイン語
					else if(App.loginPlayer.codeLanguage == "es")
					{
						anim_name = "es";
					}
					// フランス語
					else if(App.loginPlayer.codeLanguage == "fr")
					{
						anim_name = "fr";
					}
					// イタリア語
					else if(App.loginPlayer.codeLanguage == "it")
					{
						anim_name = "it";
					}
					// ポーランド語
					else if(App.loginPlayer.codeLanguage == "pl")
					{
						anim_name = "pl";
					}

					// それ以外
					else
					{
						anim_name = "en";
					}
				}
				break;
			}

			case Mode.Title_Recommend:
			{
				// Same language mapping as Title_InviteLogo except that "pl" is not listed, so
				// Polish shows "en" here.
				if(App.loginPlayer != null)
				{
					// 日本語
					if(App.loginPlayer.codeLanguage == "ja")
					{
						anim_name = "ja";
					}
					// 繁体字中国語
					else if(App.loginPlayer.codeLanguage == "zh-hant")
					{
						anim_name = "zh-hant";
					}
					// ドイツ語
					else if(App.loginPlayer.codeLanguage == "de")
					{
						anim_name = "de";
					}
					// スペイン語
					else if(App.loginPlayer.codeLanguage == "es")
					{
						anim_name = "es";
					}
					// フランス語
					else if(App.loginPlayer.codeLanguage == "fr")
					{
						anim_name = "fr";
					}
					// イタリア語
					else if(App.loginPlayer.codeLanguage == "it")
					{
						anim_name = "it";
					}					// それ以外
					else
					{
						anim_name = "en";
					}
				}
				break;
			}

			case Mode.SetUnit_SetLocked:
			{
				// Only runs once App.unlock exists; the lock state itself comes from
				// MenuEtcetera.IsCharacterLock for the character in data.
				if(App.unlock != null)
				{
					// ロックされているか
					if(MenuEtcetera.IsCharacterLock(this.data))
					{
						anim_name = "locked";
					}
					else
					{
						anim_name = "none";
					}
				}
				break;
			}

			// 選択中のキャラに選択表示を出す
			case Mode.SetUnit_UnitSelect:
			{
				if(player != null)
				{
					// 一旦必ず設定し維持
					anim_name = "unselect";
					// isHunt both picks the name and toggles the first child object. It is true
					// for the default entry (empty data while no character is set) or when data
					// equals the current character. The object needs at least one child.
					bool isHunt = false;
					
					// データ無しかつキャラ未設定
					if(string.IsNullOrEmpty(this.data) && player.currentCharacter == null)
					{
						anim_name = "selected";
						isHunt = true;
					}
					
					// せってぃんぐのキャラと一緒で
					if(this.data == player.currentCharacter)
					{
						anim_name = "selected";
						isHunt = true;
					}

					// 一つしかないから 添字で取る。 GetComponentより安全
					transform.GetChild(0).gameObject.SetActive(isHunt);
				}
				break;
			}

			case Mode.Set_CharacterChargeCurrencyType:
			{
				// A locked character shows the currency of the MasterItem whose ID is data, and an
				// unlocked one shows "none". Any price without hard currency, even zero, shows
				// SoftCurrency.
				if(MenuEtcetera.IsCharacterLock(this.data))
				{
					MasterItem mi = MasterItem.Get(this.data);

					if(mi == null)
					{
						break;
					}
					
					//課金タイプを、装飾用画像と紐付け
					if (mi.price.hardCurrency > 0)
					{
						anim_name = "HardCurrency";
					}
					else
					{
						anim_name = "SoftCurrency";
					}
				}
				else
				{
					anim_name = "none";
				}
				break;
			}
			
			// ステージタイプ
			case Mode.Stage_StageType:
			{
				// Every stage type other than DAYEVENT shows "normal".
				if(gsession != null)
				{
					// だいたい通常
					anim_name = "normal";
					
					// デイリーイベント
					if(gsession.stageType == StageType.DAYEVENT)
					{
						anim_name = "dayevent";
					}
				}
				break;
			}
			case Mode.SocialPlatformIcon:
			{
				// gamecenter
				if (App.marketType == MarketType.APPSTORE)
				{
					anim_name = "GameCenter";
				}
				// googleplaygames
				else if (App.marketType == MarketType.GOOGLEPLAY)
				{
					anim_name = "GooglePlayGames";
				}
				// gamecircle
				else if (App.marketType == MarketType.AMAZONAPPSTORE)
				{
					anim_name = "GameCircle";
				}
				// playphone
				else if (App.IsPlayPhonePlatform)
				{
					anim_name = "none";
				}
				break;
			}
		}
		
		return anim_name;
	}

	/// <summary>
	/// 指定したGameObjectの子要素を含む全てのGameStatusSpriteのステータスを、
	/// 現在のゲームのステータスに合わせる。
	/// </summary>
	public static void ChildsRefresh(GameObject go)
	{
		// GetComponentsInChildren also includes go itself and skips inactive objects by default;
		// those catch up through OnEnable when activated.
		GameStatusSprite[] childs = go.GetComponentsInChildren<GameStatusSprite>();
		if(childs == null)
		{
			return;
		}
		
		for(int i=0; i<childs.Length; i++)
		{
			// Calls Refresh directly, so unlike OnEnable this works even on components whose Start
			// has not run yet.
			childs[i].Refresh();
		}
	}
}
