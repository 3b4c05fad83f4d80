/*
 * Saves app state to an encrypted key=value text file and restores it, keeping a rotating backup
 * and a fallback chain to older file names. Save collects a System section and then one section
 * per object from the App globals, writing each object's Serialize pairs as lines closed by an
 * __eof=<section> line; it then UTF-8 encodes and encrypts the text, moves the old file to the
 * backup name and writes the new one. Load tries the main file, then the backup, then
 * LoadMigrationV1, and each attempt goes through loadfile. loadfile checks the file size, decrypts
 * the data and hands the text to parse_saveload. parse_saveload gathers pairs until an __eof line
 * and passes them to the matching global's Deserialize, so section names must match on both sides.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using System;
using System.Security.Cryptography;

public static class SaveData
{
	/// <summary>
	/// Written into the System section and compared on load. Any stored version other than this
	/// value makes parse_saveload return VERSIONERROR, so changing it rejects every existing file,
	/// including the backup and the migration files.
	/// </summary>
	private const int current_version = 1;

	private const string FILE_NAME = "appv2.dat";

	/// <summary>
	/// Holds the previous save: each Save moves the current main file here before writing. Load
	/// reads it when the main file is missing, at most 100 bytes long, or from another version.
	/// </summary>
	private const string BACKUP_NAME = "appv2.bak";

	/// <summary>
	/// Type argument given to ABPath.SaveData for the current files; the migration files are
	/// resolved with 0.
	/// </summary>
	private const int FILE_TYPE = 1;

	/// <summary>
	/// Statistics also writes and parses its dates with this format and the invariant culture, so
	/// changing it changes how previously stored dates parse.
	/// </summary>
	public static string DateTimeFormat = "yyyy/MM/dd HH:mm:ss";

				////////////////// Save関連
		public static bool Save()
		{
				return Save(false);
		}

		public static bool ResetSaveData()
		{
				// Writes a file with only the System section, an emptied LoginPlayer and Config. A
				// later Load then finds no Player, Statistics, unlock or billing sections to
				// apply.
				return Save(true);
		}

		private static bool Save(bool resetmode)
		{
				StringBuilder sb = new StringBuilder(16 * 1024);
				
				List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
				// The System section must come first: parse_saveload checks the version when it
				// reaches this section's __eof line, before any other section has changed state.
				list.Add(new KeyValuePair<string, string>("header", "0"));
				list.Add(new KeyValuePair<string, string>("version", current_version.ToString()));
				list.Add(new KeyValuePair<string, string>("date", DateTime.Now.ToString(DateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo)));
				list.Add(new KeyValuePair<string, string>("server", App.ServerHostIndex.ToString()));
				list.Add(new KeyValuePair<string, string>("os", "android"));
				
				addlist(sb, list, "System");



				// Serialization below runs outside the try block, so an exception thrown here
				// reaches the caller instead of becoming a false return.
				if (resetmode == false)
				{

						addlist(sb, App.loginPlayer.Serialize(), "LoginPlayer");
						addlist(sb, App.appConfig.Serialize(), "Config");
		
						Player player = App.currentPlayer;
		
						addlist(sb, player.Serialize(),	"Player");
		
						// Each archer, skill, billing and achievement entry gets its own section
						// under a repeated name, and the loader calls the matching handler once
						// per section.
						if (player.Archer != null)
						{
								foreach (var item in player.Archer)
								{
										addlist(sb, item.Serialize(), "UpgradeArcher");
								}
						}
		
						if (player.Skill != null)
						{
								foreach (var item in player.Skill)
								{
										addlist(sb, item.Serialize(), "UpgradeSkill");
								}
						}
		
		
						if (player.stageRecord != null)
						{
								// Only the first stageProgress records are written, so stageRecord
								// must hold at least that many entries; for example, stageProgress
								// 3 writes records 0, 1 and 2 as three StageRecord sections.
								for (int i = 0; i < player.stageProgress; i++)
								{
										addlist(sb, player.stageRecord[i].Serialize(), "StageRecord");
								}
						}

						if (App.billingTransaction.BillingStatus != null)
						{
								foreach (var item in App.billingTransaction.BillingStatus)
								{
										addlist(sb, item.Serialize(), "BillingStatus");
								}
						}

						addlist(sb, App.statistics.Serialize(),	"Statistics");
						addlist(sb, App.unlock.Serialize(),"UnlockRecord");

						if (App.unlock.AchievementRecord != null)
						{
								foreach (var item in App.unlock.AchievementRecord)
								{
										addlist(sb, item.Serialize(), "AchievementRecord");
								}
						}
				}
				else
				{
						// The reset keeps the current Config but writes a LoginPlayer whose
						// player_id and sequence_id are empty.
						LoginPlayer loginPlayerNull = new LoginPlayer();
						loginPlayerNull.player_id = string.Empty;
						loginPlayerNull.sequence_id = string.Empty;
						addlist(sb, loginPlayerNull.Serialize(), "LoginPlayer");

						addlist(sb, App.appConfig.Serialize(), "Config");
				}

				// From here on, any exception makes Save return false.
				try
				{
						string writedata = sb.ToString();

						string filePath = ABPath.SaveData(FILE_NAME, FILE_TYPE);
						string fileBackup = ABPath.SaveData(BACKUP_NAME, FILE_TYPE);;

						string dir = Path.GetDirectoryName(filePath);
						if (IOMasterFile.IsDirectoryExists(dir) == false)
						{
								IOMasterFile.CreateDirectory(dir);
						}

						byte[] data = Encoding.UTF8.GetBytes(writedata);

						// Encryption happens before any file is touched, so an empty result
						// returns false and leaves the existing main and backup files as they
						// were.
						data = CryptographyDES.Encrypt(data, App.ENCRYPTKEY_SAVEDATA_KEY_BYTE, App.ENCRYPTKEY_SAVEDATA_VEC_BYTE);

						if (data.Length <= 0)
						{
								return false;
						}

						// The old backup is deleted only when a main file exists to replace it, so
						// a lone backup survives a save made while the main file is missing.
						if (IOMasterFile.IsExists(fileBackup) && IOMasterFile.IsExists(filePath))
						{
								IOMasterFile.Delete(fileBackup);
						}

						// The previous main file becomes the backup before the new data is
						// written. If no new main file is then created, Load gets FILENOTFOUND and
						// falls back to this backup.
						if (IOMasterFile.IsExists(filePath))
						{
								IOMasterFile.Move(filePath, fileBackup);
								
								iCloudDoNotBackup.Unbackup(fileBackup);
						}
        
						if (IOMasterFile.IsExists(filePath))
						{
								IOMasterFile.Delete(filePath);
						}
						IOMasterFile.FileWrite(filePath, data);

						iCloudDoNotBackup.Unbackup(filePath);
				}
				catch(Exception e)
				{
						string err = e.ToString();
						
						return false;
				}
				return true;
		}

		/// <summary>
		/// Appends each pair as one key=value line, then an __eof=&lt;listname&gt; line that closes
		/// the section. The parser splits every line at its first '=', so a key must not contain
		/// '=' and no value may contain a newline. For example, [(version, 1)] with listname System
		/// gives version=1 followed by __eof=System.
		/// </summary>
		private static void addlist(StringBuilder sb, List<KeyValuePair<string, string>> list, string listname)
		{
				foreach (KeyValuePair<string, string> pair in list)
				{
						sb.AppendFormat("{0}={1}\n", pair.Key, pair.Value);
				}
				sb.AppendFormat("__eof={0}\n", listname);
				return;
		}

				////////////////// Load関連
		public enum LoadResult
		{
				LOADING,
				SUCCESS,
				/// <summary>
				/// FILENOTFOUND, VERSIONERROR and ERROR_DATALOST make Load try the next file, while
				/// ERROR stops it.
				/// </summary>
				FILENOTFOUND,
				ERROR,
				VERSIONERROR,
				ERROR_DATALOST
		}
		
		/// <summary>
		/// An ERROR on the main file is returned at once, without trying the backup. A missing,
		/// short or wrong-version main file moves on to the backup. The backup must succeed: any
		/// error there ends in ERROR, and only a missing backup leads on to migration. For example,
		/// if both the main file and the backup are missing, the result is whatever LoadMigrationV1
		/// returns.
		/// </summary>
		public static LoadResult Load()
		{

			   LoadResult result1 = loadfile(FILE_NAME, FILE_TYPE);

				if (result1 == LoadResult.ERROR)
				{
						return LoadResult.ERROR;
				}
				else if (result1 == LoadResult.ERROR_DATALOST ||
						result1 == LoadResult.FILENOTFOUND || 
						result1 == LoadResult.VERSIONERROR)
				{
						LoadResult result2 = loadfile(BACKUP_NAME, FILE_TYPE);

						if (result2 == LoadResult.ERROR || result2 == LoadResult.VERSIONERROR)
						{
								return LoadResult.ERROR;
						}
						else if (result2 == LoadResult.ERROR_DATALOST)
						{
								return LoadResult.ERROR;
						}
						else if (result2 == LoadResult.FILENOTFOUND)
						{
								return LoadMigrationV1();
						}
						//正常処理の場合は戻り値を返す
						return result2;
				}
				return result1;
		}

		/// <summary>
		/// Follows the same fallback shape for the older file names, read with type 0. These files
		/// go through the same parser, so they are accepted only if their System section holds a
		/// version equal to current_version. If both files are missing, the result is FILENOTFOUND.
		/// </summary>
		public static LoadResult LoadMigrationV1()
		{

				LoadResult result1 = loadfile("appsave.v1", 0);

				if (result1 == LoadResult.ERROR)
				{
						return LoadResult.ERROR;
				}
				else if (result1 == LoadResult.ERROR_DATALOST ||
						result1 == LoadResult.FILENOTFOUND ||
						result1 == LoadResult.VERSIONERROR)
				{
						LoadResult result2 = loadfile("appsave.bak", 0);

						if (result2 == LoadResult.ERROR || result2 == LoadResult.VERSIONERROR)
						{
								return LoadResult.ERROR;
						}
						else if (result2 == LoadResult.ERROR_DATALOST)
						{
								return LoadResult.ERROR;
						}
						else if (result2 == LoadResult.FILENOTFOUND)
						{
								return LoadResult.FILENOTFOUND;
						}
						//正常処理の場合は戻り値を返す
						return result2;
				}
				return result1;
		}


		/// <summary>
		/// Any exception, including one thrown by a Deserialize method while parsing, becomes
		/// ERROR.
		/// </summary>
		public static LoadResult loadfile(string file, int type)
	{
				try
				{
						string filepath = ABPath.SaveData(file, type);

						// 指定したファイルが存在すること確認する
						if (IOMasterFile.IsExists(filepath) == false)
						{
								return LoadResult.FILENOTFOUND;
						}

						// ファイルサイズ(総Byte数)を取得する
						long baseSize = IOMasterFile.FileSize(filepath);
						// A file of 100 bytes or less counts as lost data, which Load treats as a
						// cue to read the backup rather than as a hard error.
						if (baseSize <= 100)
						{
								//ファイルサイズがおかしい
								return LoadResult.ERROR_DATALOST;
						}

						byte[] data;
						if (!IOMasterFile.FileRead(filepath, out data))
						{
								return LoadResult.ERROR;
						}

						int readByte = data.Length;
						// A short read gives ERROR, which, unlike ERROR_DATALOST, stops Load
						// without trying the backup.
						if (readByte != baseSize)
						{
								//読みこみが失敗しました
								return LoadResult.ERROR;
						}

						//データを複合化する
						data = CryptographyDES.Decrypt(data, App.ENCRYPTKEY_SAVEDATA_KEY_BYTE, App.ENCRYPTKEY_SAVEDATA_VEC_BYTE);
						readByte = data.Length;

						//文字コードを変換する.
						string str = Encoding.UTF8.GetString(data, 0, readByte);

						return parse_saveload(str);
				}
				catch (Exception e)
				{
						string err = e.ToString();
						return LoadResult.ERROR;
				}
		}


		/// <summary>
		/// Pairs collected before an __eof line with an unrecognised name are dropped when the list
		/// is cleared.
		/// </summary>
		private static LoadResult parse_saveload(string readdata)
		{
				List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
				string key;
				string value;
				int version = -1;

				int splitIndex;
				Player player = App.currentPlayer;
				using (StringReader sr = new StringReader(readdata))
				{
						string line = sr.ReadLine();

						while (line != null)
						{
								// The split is at the first '=', so a value may itself contain
								// '='; for example, data=10,1,0,3.5 gives key data and value
								// 10,1,0,3.5.
								splitIndex = line.IndexOf('=');
								if (splitIndex < 0)
								{
										line = sr.ReadLine();
										continue;
								}

								key = line.Substring(0, splitIndex);
								value = line.Substring(splitIndex + 1);
								if (value == null)
								{
										value = string.Empty;
								}

								if (key == "__eof")
								{
										if (value == "System")
										{
												foreach (KeyValuePair<string, string> pair in list)
												{
														if (pair.Key == "version")
														{
																// version stays -1 if the System section has no
																// version entry or its value does not parse, and
																// then the check below fails.
																InvariantParse.TryParse(pair.Value, out version);
														}
														else if (pair.Key == "server")
														{
															   	// A server entry sets App.ServerHostIndex to 0; the
															   	// stored index is not read back.
															   	App.ServerHostIndex = 0;
														}
												}
												// Returning here, at the first section of a file
												// written by Save, leaves every other global
												// untouched.
												if (current_version != version)
												{
														return LoadResult.VERSIONERROR;
												}
										}
										else if (value == "Config")
										{
												App.appConfig.Deserialize(list);
										}
										else if (value == "Player")
										{
												player.Deserialize(list);
										}
										else if (value == "StageRecord")
										{
												// StageRecord, upgrade, achievement and billing
												// sections may repeat, and each occurrence calls its
												// handler once with that section's pairs.
												player.DeserializeStageScore(list);
										}
										else if (value == "UpgradeArcher")
										{
												player.DeserializeArcherUpgrade(list);
										}
										else if (value == "UpgradeSkill")
										{
												player.DeserializeSkillUpgrade(list);
										}
										else if (value == "LoginPlayer")
										{
												App.loginPlayer.Deserialize(list);
										}
										else if (value == "Statistics")
										{
												App.statistics.Deserialize(list);
										}
										else if (value == "UnlockRecord")
										{
												App.unlock.Deserialize(list);
										}
										else if (value == "AchievementRecord")
										{
												App.unlock.DeserializeAchievementRecord(list);
										}
										else if (value == "BillingStatus")
										{
												App.billingTransaction.Deserialize(list);
										}
				
										list.Clear();
								}
								else
								{
										list.Add(new KeyValuePair<string, string>(key, value));
								}
								line = sr.ReadLine();
						}
				}
				// Catches text with no System section at all, where version is still -1.
				if (current_version != version)
				{
						return LoadResult.VERSIONERROR;
				}
				return LoadResult.SUCCESS;
		}
}
