using System.IO;
using UnityEngine;

/// <summary>
/// The app's internal files folder: "files" under Application.persistentDataPath, created on
/// first use.
/// </summary>
public static class AndroidStorage
{
	public static string InternalFilesPath {
		get {
			string path = Path.Combine(Application.persistentDataPath, "files");
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
