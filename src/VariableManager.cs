/*
 * Holds the single JSON record shared by every Savable, and saves, loads or deletes it as a text
 * file under Application.persistentDataPath.
 */
using UnityEngine;
using System.IO;

public class VariableManager : MonoBehaviour {

	static JSONObject jsonRecord;
	public static JSONObject JsonRecord{
		get{
			if (jsonRecord == null)
				jsonRecord = new JSONObject ();
			return jsonRecord;
		}
	}

	public static bool SavedDataExists(string fileName)
	{
		return File.Exists (Application.persistentDataPath + "/"+ fileName);
	}

	/// <summary>
	/// The old file is deleted first; with no record nothing is written, so the file is simply
	/// gone.
	/// </summary>
	public static void SaveState(string fileName)
	{
		if (File.Exists (Application.persistentDataPath + "/"+ fileName)) {
			File.Delete(Application.persistentDataPath + "/"+ fileName);
		}
		if (jsonRecord != null) {
			File.WriteAllText (Application.persistentDataPath + "/" + fileName, jsonRecord.ToString ());
		}
	}

	/// <summary>
	/// A missing file leaves the record null, and JsonRecord then starts an empty one.
	/// </summary>
	public static void LoadState(string fileName)
	{
		jsonRecord = null;
		if (File.Exists (Application.persistentDataPath + "/" + fileName)) {
			jsonRecord = new JSONObject (File.ReadAllText (Application.persistentDataPath + "/" + fileName));
		} 
	}
		
	public static void DeleteState(string fileName)
	{
		if (File.Exists (Application.persistentDataPath + "/"+ fileName)) {
			File.Delete(Application.persistentDataPath + "/"+ fileName);
		}
	}

	/// <summary>
	/// Drops the in-memory values without touching the file.
	/// </summary>
	public static void killRecord()
	{
		jsonRecord = null;
	}
}
