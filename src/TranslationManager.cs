/*
 * Loads one language's translation table from an .xls workbook chosen by a JSON config, answers
 * lookups, and lets callers add or rewrite entries, saving the workbook after each change. The
 * Instance getter builds the manager and runs LoadingTranslationFiles, which reads config.json,
 * picks the record matching "selected", sets layout and talk speed, then fills the sentences
 * dictionary from every sheet. Keys starting with "#" hold one string, and keys starting with "@"
 * hold a sequence joined by '@', which TranslateSequence splits back. The add and update methods
 * reopen the file at currentExcel, edit one sheet, mirror the change in the dictionary, then
 * delete and recreate the file, so they rely on currentExcel having been set by loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using NPOI.HSSF.UserModel;  
using NPOI.SS.Converter;  
using NPOI.SS.UserModel;


public class TranslationManager {
	JSONObject jsonConfig;
	JSONObject currentLanguageRecord;

	string currentExcel;

	private LayoutType _layout;

	public enum LayoutType { vertical, horizontal };

	Dictionary<string,string> sentences = new Dictionary<string, string>();

	float talkSpeed = 1f;

	private static TranslationManager _instance = null;
	/// <summary>
	/// _instance is assigned before loading runs, so if loading throws, later calls return the same
	/// object without retrying the load.
	/// </summary>
	public static TranslationManager Instance{
		get{
			if( _instance == null ){
				_instance = new TranslationManager ();
				_instance.LoadingTranslationFiles ();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Breaks lines so none exceeds TextLength counted characters; '^' is not counted. At a space,
	/// add_on measures the following word so the whole word is checked. With TextLength 5, "ab
	/// cdef" reaches the space with k=3 and add_on=4, and 7&gt;5 replaces the space with "\n",
	/// giving "ab\ncdef".
	/// </summary>
	public static string AutoFormat(string origin, int TextLength = 30){
		char[] ss = origin.ToCharArray ();
		StringBuilder sb = new StringBuilder((int)(origin.Length*1.5f));
		int k = 0;
		for (int i = 0; i < ss.Length; i++) {
			if( ss[i] != '^' )
				k++;

			int add_on = 0;
			if( ss[i] == ' ' ){
				for( int j=i+1; j<ss.Length; j++ ){
					if( ss[j] == ' ' )
						break;

					add_on++;
				}
			}
				

			if( ss[i] == '\n' ){
				k = 0;
				sb.Append (ss [i]);
			}
			else if( k+add_on > TextLength ){
				if( ss[i] == ' ' ){
					k = 0;
					sb.Append ("\n");
				}
				else{
					// The current character begins the new line, so the count restarts at one
					// rather than zero.
					k = 1;
					sb.Append ("\n"+ss[i]);
				}
			}
			else{
				sb.Append (ss [i]);
			}
			
		}
		return sb.ToString ();
	}


	/// <summary>
	/// Returns the config's "player" value only for the vertical layout.
	/// </summary>
	public string GetPlayer(){
		if( Layout == LayoutType.vertical ){
			return jsonConfig ["player"].str;
		}
		return "None";
	}

	public LayoutType Layout {
		get{ return _layout; }
	}

	public float TalkSpeed {
		get{ return talkSpeed; }
	}

	public List<string> TranslateSequence( string id ){
		List<string> res= new List<string>();

		if( sentences.ContainsKey (id) == true ) {
			string[] splited = sentences[id].Split ("@".ToCharArray ());
			res.AddRange (splited);

			if( res[res.Count-1].Length == 0 )
				res.RemoveAt (res.Count - 1);
		}
		else
			res.Add (id);

		return res;
	}

	/// <summary>
	/// Unknown keys are returned unchanged.
	/// </summary>
	public string Translate(string before){
		if (sentences.ContainsKey (before) == true) {
			return sentences[before];
		}
		return before;
	}

	public string GetLanguage(){
		return jsonConfig ["selected"].str;
	}

	/// <summary>
	/// Copies config.json and each listed language file into Detention_Data/8_Translations, placed
	/// in the folder that contains targetDic.
	/// </summary>
	public static void copyFileToTarget (string targetDic)
	{
		string sourceDic, fileName;

		//=============================================================
		// Create Root
		int i = targetDic.LastIndexOf ("/");
		// Drops the last path segment; a path without '/' makes i -1, and Substring then throws.
		targetDic = targetDic.Substring (0, i);
		fileName = "/Detention_Data/";
		Debug.Log( "Create: "+targetDic+fileName+"8_Translations" );
		Directory.CreateDirectory (targetDic+fileName+"8_Translations");

		//=============================================================
		// Config File
		sourceDic = "Assets/8_Translations/config.json";
		string text = File.ReadAllText (sourceDic);
		JSONObject j_config = new JSONObject (text);
		// File.Copy without overwrite throws if the destination already exists.
		File.Copy (sourceDic, targetDic+fileName+"8_Translations/config.json");

		//=============================================================
		// Language Files
		foreach (JSONObject j in j_config["all"].list) {
			// Language files absent from Assets are skipped silently.
			if( File.Exists( "Assets/8_Translations/"+j["relative_path"].str ) )
				File.Copy ("Assets/8_Translations/"+j["relative_path"].str, targetDic+fileName+"8_Translations/"+j["relative_path"].str );
		}
	}

	public void LoadingTranslationFiles(){
		//=============================================================
		// Reading Config
		string url = Application.dataPath + "/8_Translations/config.json";
		string text = File.ReadAllText (url);
		jsonConfig = new JSONObject (text);

		// If several records share the selected id, the last one wins.
		foreach (JSONObject j in jsonConfig["all"].list) {
			if( j["id"].str == jsonConfig["selected"].str ){
				currentLanguageRecord = j;
			}
		}

		// Any exception in this block leaves the layout horizontal, even if vertical was already
		// set before the TalkSpeedFactor read failed; talkSpeed keeps its earlier value.
		try{
			if( currentLanguageRecord["layout"].str == "vertical" ){
				_layout = LayoutType.vertical;
				Debug.Log( "layout v" );
			}
			else{
				_layout = LayoutType.horizontal;
				Debug.Log( "layout h" );
			}

			talkSpeed = currentLanguageRecord["TalkSpeedFactor"].f;
		}catch( Exception ){
			_layout = LayoutType.horizontal;
			Debug.Log( "layout not found" );
		}

		//=============================================================
		// Reading Excels
		currentExcel = Application.dataPath + "/8_Translations/"+currentLanguageRecord["relative_path"].str;
		// Replaces the dictionary, discarding entries added since the last load.
		sentences = LoadDictionary( currentExcel );
	}

	/// <summary>
	/// Returns an empty dictionary when the file is absent. Row 0 of each sheet is a header and is
	/// skipped. Rows whose id starts with neither '#' nor '@' are ignored, and an id repeated
	/// across sheets makes Add throw.
	/// </summary>
	Dictionary<string, string> LoadDictionary ( string filePath )
	{
		Dictionary<string, string> dic = new Dictionary<string, string> ();

		if (!File.Exists (filePath)) {
			return dic;
		}

		using( FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read) ){
			IWorkbook workBook = new HSSFWorkbook (fs);

			int sheet_num = workBook.NumberOfSheets;

			for( int sn=0; sn<sheet_num; sn++ ){
				ISheet sheet = workBook.GetSheetAt (sn);
				int rowNum = sheet.LastRowNum;
				// LastRowNum is the zero-based index of the last row, hence the inclusive bound.
				for( int i=1; i<rowNum+1; i++ ){
					IRow row = sheet.GetRow (i);
					string id = row.GetCell (0).ToString ();

					if (id.StartsWith ("#")) {
						dic.Add (id, row.GetCell (1, MissingCellPolicy.CREATE_NULL_AS_BLANK).ToString());
					} else if (id.StartsWith ("@")) {
						String content = string.Empty;
						// LastCellNum is one past the last cell's column, so a cell missing in between counts too.
						for( int k=1; k<row.LastCellNum; k++ ){
							// Blank or missing cells stay in the sequence: a node's place (a pause, a sound) keeps its index.
							content = content + row.GetCell(k, MissingCellPolicy.CREATE_NULL_AS_BLANK).ToString ()+"@";
						}
						// Cells "Hi", blank, "Bye" produce "Hi@@Bye@".
						dic.Add ( id, content );
					}
				}
			}
		}

		return dic;
	}

	public String SceneName {
		get{ 
			return Application.loadedLevelName;
		}
	}

	// when id has some sentences 
	public void UpdateSequenceSentence( string scene, string id, List<string> texts ){
		// Reads the workbook fresh from disk, finds the row whose first cell equals id, replaces
		// all its cells with id plus texts, and stores the '@'-joined form in the same shape
		// LoadDictionary builds.
		HSSFWorkbook work_Book;
		FileStream fs;
		if( File.Exists( currentExcel ) == true ){
			fs = new FileStream(currentExcel, FileMode.Open, FileAccess.Read);  
			work_Book = new HSSFWorkbook(fs);
			fs.Close();
		}
		else{
			work_Book = new HSSFWorkbook ();
		}


		ISheet sheet = work_Book.GetSheet (scene);

		IRow row = null;
		ICell cell = null;
		for (int i = 0; i < sheet.LastRowNum + 1; i++) {
			IRow candidate = sheet.GetRow (i);
			cell = candidate.GetCell (0);
			if (cell.ToString ().Equals (id)) {
				row = candidate;
				break;
			}
		}

		foreach (ICell c in row.Cells) {
			row.RemoveCell (c);
		}

		// The row is cleared first so a shorter sequence leaves no old trailing cells that a later
		// load would read back.
		row.CreateCell(0).SetCellValue(id);

		string origin = string.Empty;

		for( int i=0; i<texts.Count; i++ ){
			ICell c = row.CreateCell(1+i);
			c.SetCellValue (texts[i]);
			origin = origin + texts [i] + "@";
		}

		// Remove then Add works whether or not the id was already present.
		sentences.Remove (id);
		sentences.Add (id, origin);

		// Re-Write to File
		File.Delete( currentExcel );
		// FileMode.Create writes the whole workbook back as a new file.
		fs = new FileStream(currentExcel, FileMode.Create, FileAccess.ReadWrite);  
		work_Book.Write(fs);
		fs.Close();
	}

	public string AddSequenceSentence( string scene, string header, List<string> texts ){

		HSSFWorkbook work_Book;
		FileStream fs;
		if( File.Exists( currentExcel ) == true ){
			fs = new FileStream(currentExcel, FileMode.Open, FileAccess.Read);  
			work_Book = new HSSFWorkbook(fs);
			fs.Close();
		}
		else{
			work_Book = new HSSFWorkbook ();
		}


		ISheet sheet = work_Book.GetSheet (scene);
		if (sheet == null) {
			sheet = work_Book.CreateSheet (scene);
			IRow newRow = sheet.CreateRow (0);
			ICell c = newRow.CreateCell (0);
			c.SetCellValue ("ID");
			c = newRow.CreateCell (1);
			c.SetCellValue ("Data");
		}

		// For a newly created sheet the header is row 0, so the first entry lands at row 1.
		int row_num = sheet.LastRowNum+1;
		string id = "@"+scene+"_"+header+"_"+row_num;
		IRow row = sheet.CreateRow (row_num);
		ICell cell = row.CreateCell (0);
		cell.SetCellValue (id);
		string origin = string.Empty;
		for( int i=0; i<texts.Count; i++ ){
			cell = row.CreateCell (1+i);
			cell.SetCellValue (texts[i]);
			origin = origin + texts [i] + "@";
		}

		sentences.Add (id, origin);

		if( File.Exists( currentExcel ) ){
			File.Delete( currentExcel );
		}
		fs = new FileStream(currentExcel, FileMode.Create, FileAccess.ReadWrite);  
		work_Book.Write(fs);
		fs.Close();

		return id;
	}

	/// <summary>
	/// Wraps a single text and returns its only id.
	/// </summary>
	public string AddSentences(string scene, string header, string data){
		List<string> split = new List<string> ();
		split.Add (data);
		return AddSentences (scene, header, split)[0];
	}

	/// <summary>
	/// Writes each text on its own consecutive row with a "#" id and returns the ids in input
	/// order. If the last row is 2, three texts get "#S_h_3", "#S_h_4" and "#S_h_5". An empty list
	/// still rewrites the file.
	/// </summary>
	public List<string> AddSentences( string scene, string header, List<string> texts ){
		List<string> new_ids = new List<string> ();

		HSSFWorkbook work_Book;
		FileStream fs;
		if( File.Exists( currentExcel ) == true ){
			fs = new FileStream(currentExcel, FileMode.Open, FileAccess.Read);  
			work_Book = new HSSFWorkbook(fs);
			fs.Close();
		}
		else{
			work_Book = new HSSFWorkbook ();
		}


		ISheet sheet = work_Book.GetSheet (scene);
		if (sheet == null) {
			sheet = work_Book.CreateSheet (scene);
			IRow newRow = sheet.CreateRow (0);
			ICell c = newRow.CreateCell (0);
			c.SetCellValue ("ID");
			c = newRow.CreateCell (1);
			c.SetCellValue ("Data");
		}

		int row_num = sheet.LastRowNum+1;
		for( int i=0; i<texts.Count; i++ ){
			int x = row_num + i;
			string id = "#"+scene+"_"+header+"_"+x;
			IRow row = sheet.CreateRow (x);
			ICell c = row.CreateCell (0);
			ICell d = row.CreateCell (1);
			c.SetCellValue (id);
			d.SetCellValue (texts[i]);
			new_ids.Add (id);
			sentences.Add (id, texts [i]);
		}

		if( File.Exists( currentExcel ) ){
			File.Delete( currentExcel );
		}
		fs = new FileStream(currentExcel, FileMode.Create, FileAccess.ReadWrite);  
		work_Book.Write(fs);
		fs.Close();

		return new_ids;
	}

	/// <summary>
	/// Finds the row whose first cell equals id, sets its second cell to newData, updates the
	/// dictionary, and rewrites the file.
	/// </summary>
	public void UpdateSentence( string scene, string id, string newData ){
		HSSFWorkbook work_Book;
		if( File.Exists( currentExcel ) == true ){
			FileStream fs = new FileStream(currentExcel, FileMode.Open, FileAccess.Read);  
			work_Book = new HSSFWorkbook(fs);
			fs.Close();
		}
		else{
			work_Book = new HSSFWorkbook ();
		}


		ISheet sheet = work_Book.GetSheet (scene);

		ICell target = null;
		for ( int i=0; i<sheet.LastRowNum+1; i++ ) {
			IRow row = sheet.GetRow (i);
			ICell c = row.GetCell (0);
			if (c.ToString ().Equals (id)) {
				target = row.GetCell (1);
				break;
			}
		}

		target.SetCellValue (newData);
		sentences.Remove (id);
		sentences.Add (id, newData);

		// Re-Write to File
		File.Delete( currentExcel );
		FileStream fs1 = new FileStream(currentExcel, FileMode.Create, FileAccess.ReadWrite);  
		work_Book.Write(fs1);
		fs1.Close();

		target.SetCellValue (newData);
	}
}
