/*
 * Loads a settings text of name=value lines into static fields and then answers lookups against
 * the loaded lists. Initialize reads the whole text and skips lines that start with '#' or have no
 * '='. It assigns each recognized name's value to one field, splitting comma lists into arrays and
 * converting numeric lists with Convert.ToInt32. The index and Contains lookups read those arrays
 * afterwards, so Initialize must run first. Fields whose names are absent from the file keep their
 * initializers or stay null, and the two dictionaries gain entries on every load without being
 * cleared here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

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
	/// Thirteen offsets that alternate around zero in growing steps of two: 0, -2, 2, -4, 4 and so
	/// on up to -12 and 12.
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

	/// <summary>
	/// Filled only by SKILL_EXT_FORMATION lines, one entry per boss skill type; a repeated type, or
	/// a second load of the same file, makes Dictionary.Add throw.
	/// </summary>
	public static Dictionary<BossSkillType, int[]> BossSkillExtFormation = new Dictionary<BossSkillType, int[]>();

	/// <summary>
	/// Filled by BOSSGROUP_WEEK lines keyed by their first number; a duplicate key throws from Add,
	/// as with BossSkillExtFormation.
	/// </summary>
	public static Dictionary<int, string> BossGroupWeek = new Dictionary<int, string>(8);

	/// <summary>
	/// Default used when the file has no non-empty TUTORIALSTAGE line.
	/// </summary>
	public static int TutorialStage = 10;

	public static string AkechiDirectoryName = "akechi";

	public static string HugeShipEfxDirectoryName = "fune";

	public static string HugeShipEfxAnimationName = "enemy2001_attack2_fune_ssa";

	public static string TakedaToppuCallEfxAnimationName = "enemy1007_attack3_2_takeda_ssa";

	public static string HouheiEfxDirectoryName = "houhei";

	public static string HouheiEfxAnimationName = "enemy21_bomb_houhei_ssa";

	/// <summary>
	/// Returns 1 when IOMasterFile.FileRead fails and 0 once every line is processed. Unknown names
	/// are ignored, and a malformed number makes Convert.ToInt32 throw out of this method with the
	/// reader disposed.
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
			string line;
			while ((line = textReader.ReadLine()) != null)
			{
				// Empty lines pass this test but are dropped below because they contain no '='.
				if (line.Length <= 0 || line[0] != '#')
				{
					// Only the first '=' splits the line, so "A=b=c" gives the name "A" and the
					// value "b=c". Neither part is trimmed, so "A =b" does not match "A" and
					// spaces after commas stay inside the split items.
					int index = line.IndexOf('=');
					if (index >= 0)
					{
						string name = line.Substring(0, index);
						string value = line.Substring(index + 1);
						if (value == null)
						{
							value = string.Empty;
						}
						// Array settings require a non-empty value, so an empty right side keeps
						// the earlier array. The single-string IDs and directory names below
						// accept an empty string as is.
						if (name == "ARCHER_UPGRADEID" && value.Length > 0)
						{
							MiscSettings.ArcherUpgradeID = value.Split(separator);
						}
						else if (name == "ARCHER_NAME" && value.Length > 0)
						{
							MiscSettings.ArcherNeme = value.Split(separator);
						}
						else if (name == "ARCHER_UPGRADEDESCRIPTION" && value.Length > 0)
						{
							MiscSettings.ArcherUpgradeDescription = value.Split(separator);
						}
						else if (name == "ARCHER_LVMAXDESCRIPTION" && value.Length > 0)
						{
							MiscSettings.ArcherLvMaxDescription = value.Split(separator);
						}
						else if (name == "ARCHER_POWER_ID")
						{
							MiscSettings.ArcherPowerID = value;
						}
						else if (name == "ARCHER_SPEED_ID")
						{
							MiscSettings.ArcherSpeedID = value;
						}
						else if (name == "ARCHER_CORPS_ID")
						{
							MiscSettings.ArcherCorpsID = value;
						}
						else if (name == "ARCHER_CASTLEHP_ID")
						{
							MiscSettings.ArcherCastleHPID = value;
						}
						else if (name == "ARCHER_MORALE_ID")
						{
							MiscSettings.ArcherMoraleID = value;
						}
						else if (name == "ARCHER_ATTACKRATE_BASEID")
						{
							MiscSettings.ArcherAttackRateBaseID = value;
						}
						else if (name == "SKILL_UPGRADEID" && value.Length > 0)
						{
							MiscSettings.SkillUpgradeID = value.Split(separator);
						}
						else if (name == "SKILL_DECKSETDESCRIPTION" && value.Length > 0)
						{
							MiscSettings.SkillDeckSetDescription = value.Split(separator);
						}
						else if (name == "SKILL_LVMAXDESCRIPTION" && value.Length > 0)
						{
							MiscSettings.SkillLvMaxDescription = value.Split(separator);
						}
						else if (name == "SKILL_HELP_DIALOG" && value.Length > 0)
						{
							MiscSettings.SkillHelpDialog = value.Split(separator);
						}
						else if (name == "SKILL_HELP_URL" && value.Length > 0)
						{
							MiscSettings.SkillHelpURL = value.Split(separator);
						}
						else if (name == "SKILL_REGION" && value.Length > 0)
						{
							// Each comma item must be an integer, e.g. "3,5,8" gives { 3, 5, 8 }.
							string[] array = value.Split(separator);
							MiscSettings.SkillRegion = new int[array.Length];
							for (int i = 0; i < array.Length; i++)
							{
								MiscSettings.SkillRegion[i] = Convert.ToInt32(array[i]);
							}
						}
						else if (name == "SKILL_GUIDELINE" && value.Length > 0)
						{
							string[] array2 = value.Split(separator);
							MiscSettings.SkillGuideLine = new int[array2.Length];
							for (int j = 0; j < array2.Length; j++)
							{
								MiscSettings.SkillGuideLine[j] = Convert.ToInt32(array2[j]);
							}
						}
						else if (name == "SKILL_EXT_FORMATION" && value.Length > 0)
						{
							// The first item picks the boss skill type and the rest become its
							// integers, e.g. "T,2,-1" stores { 2, -1 } under the type for "T".
							// Lines whose type converts to INVALID are dropped.
							string[] array3 = value.Split(separator);
							BossSkillType bossSkillType = GameTypeHelper.ToBossSkillType(array3[0]);
							if (bossSkillType != BossSkillType.INVALID)
							{
								int[] array4 = new int[array3.Length - 1];
								for (int k = 0; k < array3.Length - 1; k++)
								{
									array4[k] = Convert.ToInt32(array3[k + 1]);
								}
								MiscSettings.BossSkillExtFormation.Add(bossSkillType, array4);
							}
						}
						else if (name == "TUTORIALSTAGE" && value.Length > 0)
						{
							MiscSettings.TutorialStage = Convert.ToInt32(value);
						}
						else if (name == "INITIAL_SKILL" && value.Length > 0)
						{
							MiscSettings.InitialSkills = value.Split(separator);
						}
						else if (name == "HUGESHIP_EFXDIRECTORYNAME")
						{
							MiscSettings.HugeShipEfxDirectoryName = value;
						}
						else if (name == "FORWARDJUMPGROUP" && value.Length > 0)
						{
							MiscSettings.ForwardJumpGroup = value.Split(separator);
						}
						else if (name == "REGIONJUMPGROUP" && value.Length > 0)
						{
							MiscSettings.RegionJumpGroup = value.Split(separator);
						}
						else if (name == "SAKUGROUP" && value.Length > 0)
						{
							MiscSettings.SakuGroup = value.Split(separator);
						}
						else if (name == "HOUHEI_EFXDIRECTORYNAME")
						{
							MiscSettings.HouheiEfxDirectoryName = value;
						}
						else if (name == "BOSSGROUP_NORMAL")
						{
							// Unlike the other lists this one has no length check, so an empty
							// value yields a one-element array holding an empty string.
							string[] array5 = value.Split(separator);
							MiscSettings.BossGroupNormal = new string[array5.Length];
							for (int l = 0; l < array5.Length; l++)
							{
								MiscSettings.BossGroupNormal[l] = array5[l];
							}
						}
						else if (name == "BOSSGROUP_WEEK")
						{
							string[] array6 = value.Split(separator);
							// A line needs at least a key and a value. Items beyond the second are
							// ignored, so "3,G,X" maps 3 to "G".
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
		// Parse errors throw rather than reaching a nonzero return.
		return 0;
	}

	/// <summary>
	/// Returns the position of id in SkillUpgradeID, or -1 if it is absent. There is no null test,
	/// so SKILL_UPGRADEID must have been loaded.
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

	/// <summary>
	/// Same linear search over ArcherUpgradeID; ARCHER_UPGRADEID must have been loaded.
	/// </summary>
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
	/// Returns false when FORWARDJUMPGROUP was never loaded, so it is usable before or without that
	/// setting. The two methods below follow the same pattern for their groups.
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
