/*
 * Thin static wrappers over System.IO file and directory calls. The text reader and FileWrite turn
 * any exception into a false return, while the byte reader and the other helpers let exceptions
 * reach the caller.
 */
using System.IO;
using UnityEngine;

//
// I/O
//
public class IOMasterFile {
	
	public IOMasterFile() {
	}

	public static bool FileRead(string path,out string filetext)    {
		filetext = null;
		byte[] imagebuff;
		
		try {
			// The bytes are decoded as UTF-8 by StreamReader, which also detects and strips a byte
			// order mark; on any failure filetext stays null.
			imagebuff = File.ReadAllBytes(path);
			if(imagebuff == null) {
				return false;
			}
			using(MemoryStream memstream = new MemoryStream(imagebuff)) {
				using(StreamReader imagestm =  new StreamReader(memstream,System.Text.Encoding.UTF8)) {
					if(imagestm == null) {
						filetext = null;
						return false;
					}
					filetext = imagestm.ReadToEnd();
					imagestm.Close();
					memstream.Close();
				}
			}
		}
		catch {
			return false;
		}
		return true;
	}

	public static bool FileRead(string path,out byte[] filebytes)    {
		filebytes = null;		
		// There is no try block here, so a missing file throws.
		byte[] imagebuff = File.ReadAllBytes(path);
		if(imagebuff == null) {
			return false;
		}
		filebytes = imagebuff;
		return true;
	}
	
	public static bool FileWrite(string path,byte[] dat)
	{
		try {
			// File.Create overwrites an existing file at the path.
			using(FileStream fstream = File.Create(path)) {
				fstream.Write(dat,0,dat.Length);
				fstream.Flush();
			}
		}
		catch {
			return false;
		}
		return true;
	}
	
	public static bool IsExists(string path) {
		return File.Exists(path);
	}
	
	public static bool IsDirectoryExists(string dir) {
		return Directory.Exists(dir);
	}
	
	public static void CreateDirectory(string dir) {
		Directory.CreateDirectory(dir);
	}

	public static void Move(string src,string dest) {
		File.Move(src,dest);
	}

	public static void Delete(string path) {
		File.Delete(path);
	}

	public static long FileSize(string path) {
		FileInfo info = new FileInfo(path);
		return info.Length;
	}

}
