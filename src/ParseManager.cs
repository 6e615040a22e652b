/*
 * Keeps a per-device tracking log. The static SetData calls append timestamped name/value records
 * to one shared JSON list. Save writes that list to a file under the persistent data path and
 * uploads it as the list field of the device's PlayerTrackingData row. InitManager loads the
 * earlier file and starts an async lookup of that row by device identifier, creating the row when
 * none matches. isAsyncing marks a pending query, create or save, and Save calls made meanwhile
 * are chained on parseAsyncEndEvent, which ParseAsyncEnd empties and fires. Each upload sends the
 * whole list, not only the new records.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using System;
using System.IO;

public class ParseManager : MonoBehaviour
{
    /// <summary>
    /// Column names used both to query the row and to set its fields; logFileName is the file name
    /// under Application.persistentDataPath.
    /// </summary>
    string IDString = "PlayerID";
    string TrackingString = "TrackingList";
    string logFileName = "PlayerLog";
    const bool EDITOR_TEST = false;

    /// <summary>
    /// The device's row once a lookup or create has found it. It stays null until then, and Save
    /// treats null with nothing pending as a failed lookup.
    /// </summary>
    ParseObject playerParseObject;
    string playerID;
    /// <summary>
    /// True while a lookup, create or save started here is pending; Save reads it to chain the
    /// upload instead of starting a second one.
    /// </summary>
    bool isAsyncing = false;
    
    
    private delegate void ParseAsyncEndEventHandler();
    /// <summary>
    /// Uploads waiting for the pending work; ParseAsyncEnd empties this and runs them.
    /// </summary>
    ParseAsyncEndEventHandler parseAsyncEndEvent;

    
    /// <summary>
    /// Looks up the row whose ID column equals the device identifier. A found row is stored and the
    /// chained saves run. With no match it hands off to CreateNewPlayerData, leaving isAsyncing set
    /// so that saves keep chaining.
    /// </summary>
    void GetPlayerTrackingData()
    {
        playerID = GetPersonalID();
        try
        {
            var query = ParseObject.GetQuery("PlayerTrackingData").WhereEqualTo(IDString, playerID);

            isAsyncing = true;
            // The continuation runs when the query completes, after this method has already
            // returned.
            query.FindAsync().ContinueWith(t =>
            {
                // A failed lookup ends the pending state; the next Save looks the row up again.
                if (t.IsFaulted || t.IsCanceled)
                {
                    Debug.Log("Parse Query Error");
                    isAsyncing = false;
                    return;
                }
                IEnumerable<ParseObject> results = t.Result;
                IEnumerator<ParseObject> resultsEnum = results.GetEnumerator();
                // Only the first match is used; further rows with the same ID are ignored.
                resultsEnum.MoveNext();
                if (resultsEnum.Current != null)
                {
                    Debug.Log("Query Data " + resultsEnum.Current);
                    playerParseObject = resultsEnum.Current;
                    Debug.Log(playerParseObject[IDString]);
                    isAsyncing = false;
                    ParseAsyncEnd();
                }
                else
                {
                    CreateNewPlayerData();
                }
            });
        }
        catch (Exception)
        {
            // Only exceptions thrown while building or starting the query land here; a failure of
            // the query itself reaches the continuation as a faulted task.
            Debug.Log("Parse Query Error");
        }

    }

    /// <summary>
    /// Saves a new row holding this device's ID and an empty tracking list, then queries it back so
    /// that playerParseObject refers to a fetched row, and then runs the chained saves.
    /// </summary>
    void CreateNewPlayerData()
    {
        try
        {
            Debug.Log("Create");
            ParseObject newPlayerRow = new ParseObject("PlayerTrackingData");
            newPlayerRow[IDString] = playerID;

            newPlayerRow[TrackingString] = new List<string>();
            isAsyncing = true;
            newPlayerRow.SaveAsync().ContinueWith(t =>
            {
                // A failed save or re-query ends the pending state; the next Save looks the row up again.
                if (t.IsFaulted || t.IsCanceled)
                {
                    Debug.Log("Parse Create Fail");
                    isAsyncing = false;
                    return;
                }
                var query = ParseObject.GetQuery("PlayerTrackingData").WhereEqualTo(IDString, playerID);
                query.FindAsync().ContinueWith(m =>
                {
                    if (m.IsFaulted || m.IsCanceled)
                    {
                        Debug.Log("Parse Create Fail");
                        isAsyncing = false;
                        return;
                    }
                    IEnumerable<ParseObject> results = m.Result;
                    IEnumerator<ParseObject> resultsEnum = results.GetEnumerator();
                    resultsEnum.MoveNext();
                    if (resultsEnum.Current != null)
                    {
                        playerParseObject = resultsEnum.Current;
                        Debug.Log("Create Data:" + playerParseObject[IDString]);

                    }
                    isAsyncing = false;
                    ParseAsyncEnd();
                });
            });
        }
        catch (Exception)
        {
            Debug.Log("Parse Create Fail");
        }
    }

    /// <summary>
    /// The row is keyed by this device identifier, so tracking is per device and not per account.
    /// </summary>
    public string GetPersonalID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Deletes and rewrites the file, so it holds only the current in-memory list.
    /// </summary>
    void SaveToFile()
    {
        if (File.Exists(Application.persistentDataPath + "/" + logFileName))
            File.Delete(Application.persistentDataPath + "/" + logFileName);
        if (jsonDataList != null)
        {
            File.WriteAllText(Application.persistentDataPath + "/" + logFileName, jsonDataList.ToString());
        }
    }

    /// <summary>
    /// Replaces the in-memory list with the file's content, so records from earlier runs are
    /// uploaded with later ones. Records that SetData added before this call are dropped, so
    /// InitManager must run first.
    /// </summary>
    void LoadLogFile()
    {
        if (File.Exists(Application.persistentDataPath + "/" + logFileName))
        {
            jsonDataList = new JSONObject(File.ReadAllText(Application.persistentDataPath + "/" + logFileName));
        }
    }

    /// <summary>
    /// Sends each record as its JSON text, so the row's list holds strings; for example, three
    /// SetData calls give a list of three strings. It reads playerParseObject, so it may run only
    /// once the row is known.
    /// </summary>
    void SaveToParse()
    {
        Debug.Log("===Save Data===");
        List<string> newDataList = new List<string>();
        for (int i = 0; i < jsonDataList.Count; i++)
        {
            newDataList.Add(jsonDataList[i].ToString());
        }
        playerParseObject[TrackingString] = newDataList;
        isAsyncing = true;
        Debug.Log("===Save Count:" + newDataList.Count + "===");
        playerParseObject.SaveAsync().ContinueWith(t =>
        {
            // Cleared whatever the outcome, so a failed save does not block later ones, and a save
            // made meanwhile runs now.
            isAsyncing = false;
            if (t.IsFaulted)
            {
                Debug.Log("===Save Fault===");
                // Something went horribly wrong.
            }
            else if (t.IsCanceled)
            {
                Debug.Log("===Save Canceled===");
                // The save was cancelled.
            }
            else if (t.IsCompleted)
            {
                Debug.Log("===Save End===");
    // The save succeeded.
}
            ParseAsyncEnd();
});
    }

    /// <summary>
    /// Static so that SetData works without an instance; every ParseManager shares this one list.
    /// </summary>
    static JSONObject jsonDataList = new JSONObject();

    /// <summary>
    /// Each of the four overloads appends one record with the name, the value and the local time as
    /// text; nothing is written or uploaded until Save.
    /// </summary>
    public static void SetData(string name, bool value)
    {
        JSONObject jo = new JSONObject();
        jo.SetField("DataName", name);
        jo.SetField("DataValue", value);
        jo.SetField("TimeStamp", DateTime.Now.ToString());
        jsonDataList.Add(jo);
    }

    public static void SetData(string name, float value)
    {
        JSONObject jo = new JSONObject();
        jo.SetField("DataName", name);
        jo.SetField("DataValue", value);
        jo.SetField("TimeStamp", DateTime.Now.ToString());
        jsonDataList.Add(jo);
    }

    public static void SetData(string name, int value)
    {
        JSONObject jo = new JSONObject();
        jo.SetField("DataName", name);
        jo.SetField("DataValue", value);
        jo.SetField("TimeStamp", DateTime.Now.ToString());
        jsonDataList.Add(jo);
    }

    public static void SetData(string name, string value)
    {
        JSONObject jo = new JSONObject();
        jo.SetField("DataName", name);
        jo.SetField("DataValue", value);
        jo.SetField("TimeStamp", DateTime.Now.ToString());
        jsonDataList.Add(jo);
    }

    /// <summary>
    /// Writes the file first, so the local copy is current even when the upload waits or fails. The
    /// upload then runs now, after the pending work, or after a fresh lookup.
    /// </summary>
    public void Save()
    {
        Debug.Log("Call Save");
        SaveToFile();
        if (isAsyncing)
        {
            // The save is chained to run when the pending query or save ends.
            parseAsyncEndEvent += SaveToParse;
        }
        else if (playerParseObject == null)
        {
            // The row's lookup failed: it is looked up again, with this save chained to it in place
            // of those chained to the failed one (each save sends the whole list).
            parseAsyncEndEvent = SaveToParse;
            GetPlayerTrackingData();
        }
        else
        {
            // The row is known and nothing is pending, so the upload starts at once.
            SaveToParse();
        }
    }

    /// <summary>
    /// Call once at start-up. It loads the earlier log and then starts the row lookup.
    /// </summary>
    public void InitManager()
    {
        LoadLogFile();
        GetPlayerTrackingData();
    }
    // Use this for initialization
    void Start()
    {        
    }

    /// <summary>
    /// Runs the chained saves after a found or created row and after each save, failed or not.
    /// Failed lookups and creates return without calling it.
    /// </summary>
    void ParseAsyncEnd()
    {
        if (parseAsyncEndEvent!=null)
        {            
            Debug.Log("parse async end event");
            // The event is cleared before it fires, so each queued save runs once, also when it
            // ends before this returns.
            ParseAsyncEndEventHandler queued = parseAsyncEndEvent;
            parseAsyncEndEvent = null;
            queued();
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
}
