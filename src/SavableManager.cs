/*
 * Keeps a game-state snapshot in the shared JSON record held by VariableManager. SaveData collects
 * the scene-change data, items and notebooks from the GameCore it is given, replaces any earlier
 * "gameStates" entry and writes the record to filePath. SceneData reads the scene-change part back
 * out of that record. LoadData fills the record from the file, so it has to run before SceneData
 * can see anything saved on disk.
 */
using UnityEngine;
using System.IO;
using EasyEditor;

public class SavableManager : MonoBehaviour
{
    public static SavableManager instance;

    //PublicAttributes
    public string filePath = "save.json";
    public bool AutoSaveGame = false;
    public bool debug = false;
    public bool inifiniteItem = false;

    /// <summary>
    /// Returns null when the record has no "gameStates" field, for example before any save or load;
    /// otherwise each read builds a fresh struct from the stored "_changeSceneData" entry.
    /// </summary>
    public static GameCore.ChangeSceneDataStruct SceneData
    {
        get
        {
            if (VariableManager.JsonRecord.HasField("gameStates"))
            {
                Debug.Log("Data loadD");
                JSONObject _gameStates = VariableManager.JsonRecord["gameStates"];
                GameCore.ChangeSceneDataStruct returnData = new GameCore.ChangeSceneDataStruct();
                returnData.LoadJSON(_gameStates["_changeSceneData"]);
                return returnData;
            }
            return null;
        }
    }

    public SavableManager()
    {
        instance = this;
        Debug.Log("Did it runned?");
    }

    //saveGameInfo
    public bool FileExists()
    {
        return VariableManager.SavedDataExists(filePath);
    }
    public void SaveData(GameCore GameCore)
    {
        JSONObject _gameStates = new JSONObject();

        _gameStates.AddField("_changeSceneData", GameCore._changeSceneData.ToJSON());
        _gameStates.AddField("_items", GameCore.itemManager.ToJSON());
        _gameStates.AddField("_notebooks", GameCore.noteBookManager.ToJSON());
        
        // The old snapshot is removed before the new one is added under the same key.
        if (VariableManager.JsonRecord.HasField("gameStates"))
        {
            VariableManager.JsonRecord.RemoveField("gameStates");
        }
        VariableManager.JsonRecord.AddField("gameStates", _gameStates);

        VariableManager.SaveState(filePath);
        Debug.Log("Save Game Data");
    }

    public void LoadData()
    {
        VariableManager.LoadState(filePath);
    }

    [Inspector]
    public void DeleteSavedData()
    {
        VariableManager.DeleteState(filePath);
        VariableManager.killRecord();
        Debug.Log("Delete File");
    }

    [Inspector]
    public void Save()
    {
        GameCore.instance.SaveGame();
    }
}
