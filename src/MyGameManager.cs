/*
 * Runs the startup sequence on the object that also holds MyScreensLoader. It grants first-run
 * coins, builds the database connection strings, copies the data files into persistent storage,
 * picks a language and then starts the interface. Because of this order, the connection strings,
 * copied files and language are all in place before StartInterface runs.
 */
using UnityEngine;
using LitJson;
using System.IO;

[RequireComponent (typeof (MyScreensLoader))]
public class MyGameManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// A 0 on first launch triggers the one-time coin grant; saving 1 afterwards stops it from
		// repeating on later launches.
		if (MyPlayerPrefsManager.loadZeroIfFirstTime() == 0)
        {
			MyPlayerPrefsManager.saveCoin(MyGameConstants.COIN_FIRST_TIME);
			MyPlayerPrefsManager.saveZeroIfFirstTime(1);
		}

		MyGameConstants.DB_CONNECTION_STRING_FILE_QUESTION = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_QUESTION_NAME;
		MyGameConstants.DB_CONNECTION_STRING_FILE_GAMESTATE = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_GAMESTATE_NAME;
        MyGameConstants.DB_CONNECTION_STRING_FILE_HINT = "URI=file:" + Application.persistentDataPath + "/" + MyGameConstants.FILE_HINT_NAME;

        // The question file is overwritten on every start, while game state and hints are copied
        // only when missing, so saved progress survives restarts.
        CopyFile(MyGameConstants.FILE_QUESTION_NAME);
		CopyFileIfNoFile(MyGameConstants.FILE_GAMESTATE_NAME);
		CopyFileIfNoFile(MyGameConstants.FILE_HINT_NAME);
		//Load the correct language. If we havent loaded it yet.
		if (MyPlayerPrefsManager.loadLanguage ().Equals (string.Empty) || MyPlayerPrefsManager.loadLanguage () == null)
        {
			string deviceLanguage =	Application.systemLanguage.ToString();
			Debug.Log (deviceLanguage);
			int i = 0;
			// Exact, case-sensitive match in list order; after break, i stays below the array
			// length, which the check below uses to tell a match from no match.
			for (i = 0; i < MyGameConstants.AVAILABLE_LANGUAGES.Length; ++i)
			{
				if (deviceLanguage.Equals(MyGameConstants.AVAILABLE_LANGUAGES[i]))
				{
					Localization.language = MyGameConstants.AVAILABLE_LANGUAGES[i];
					MyPlayerPrefsManager.saveLanguage (MyGameConstants.AVAILABLE_LANGUAGES[i]);
					break;
				}
			}
			// True only when no entry matched; for example, a device reporting "French" gets
			// English.
			if (i >= MyGameConstants.AVAILABLE_LANGUAGES.Length)
			{
				Localization.language = MyGameConstants.DEFAULT_LANGUAGE;
				MyPlayerPrefsManager.saveLanguage (MyGameConstants.DEFAULT_LANGUAGE);
			}
		}
		
		Debug.Log ("MyGameManager. End SetLanguage. Time:" + Time.realtimeSinceStartup);

		Debug.Log ("MyGameManager. Start StartInterface. Time:" + Time.realtimeSinceStartup);
		GameObject.Find ("GameManager").GetComponent<MyScreensLoader>().StartInterface();
		Debug.Log ("MyGameManager. End StartInterface. Time:" + Time.realtimeSinceStartup);

	}


	public void CopyFileIfNoFile(string filename)
    {
		string filepath = Application.persistentDataPath + "/" + filename;
		if (!File.Exists(filepath))
        {
			WWW database = new WWW (Application.streamingAssetsPath + "/" + filename);
			// Blocks this frame until the read finishes; on some platforms streaming assets can
			// only be read through WWW, not File.
			while(!database.isDone) { }
			File.WriteAllBytes (filepath, database.bytes); 
		}
	}
	
	public void CopyFile(string filename)
	{
		string filepath = Application.persistentDataPath + "/" + filename;
		WWW database = new WWW (Application.streamingAssetsPath + "/" + filename);
		while(!database.isDone) { }
		File.WriteAllBytes (filepath, database.bytes); 
	}
}
