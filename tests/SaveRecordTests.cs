/*
 * Checks that savable values, a scene placement and the save file survive a save and a load, and
 * that a missing or deleted save leaves only defaults. The constructor gives every test its own
 * temporary persistent data folder and an empty record, so no test reads another's save. All four
 * tests run in the "engine" collection, which xUnit runs one test at a time alongside the other
 * classes in that collection, because they share static engine state such as the record and the
 * data path.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SaveRecordTests
{
    public SaveRecordTests()
    {
        // xUnit builds a new instance for every fact, so each test gets a fresh folder and a
        // relative name like "save.json" never meets an older file.
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        // Empties the static record that every savable reads and writes, so values set by an
        // earlier test are not seen here.
        VariableManager.killRecord();
    }

    [Fact]
    public void SavablesRoundTripThroughTheSaveFile()
    {
        SavableBoolean door = new SavableBoolean { id = "door", IsGlobal = true };
        SavableFloat hp = new SavableFloat { id = "hp", IsGlobal = true, defaultValue = 3 };
        SavableBooleanList pages = new SavableBooleanList { id = "pages", IsGlobal = true, defaultValue = new List<bool> { false, false } };
        SavableString name = new SavableString { id = "name", IsGlobal = true, defaultValue = "" };
        door.Value = true;
        hp.Value = 1.5f;
        pages.Value = new List<bool> { true, false, true };
        name.Value = "Wei";
        // The second assignment replaces the first, and only this last value is expected back
        // after loading.
        name.Value = "Fong";
        VariableManager.SaveState("save.json");

        VariableManager.killRecord();
        // With the record emptied, the door reads false again. This shows the value lives in the
        // shared record, not in the savable object.
        Assert.False(door.Value);
        VariableManager.killRecord();
        VariableManager.LoadState("save.json");

        Assert.True(door.Value);
        Assert.Equal(1.5f, hp.Value);
        Assert.Equal(new List<bool> { true, false, true }, pages.Value);
        Assert.Equal("Fong", name.Value);
    }

    [Fact]
    public void ScenePlacementRoundTripsWithEveryPositionType()
    {
        GameCore.ChangeSceneDataStruct saved = new GameCore.ChangeSceneDataStruct
        {
            levelName = "Scene13_ClassroomBuildingB", playerPos = new Vector2(3, -2), positionType = TeleportScript.PositionType.PositionXY,
            characterDirection = MainCharacterController.MoveState.FaceIn, SetRayPos = true, rayPos = new Vector2(-4, -2),
            rayPositionType = TeleportScript.PositionType.PositionX, rayDirection = MainCharacterController.MoveState.FaceLeft,
            CustomizeCameraPos = true, CameraPos = new Vector3(1, 2, -10),
        };
        GameCore.ChangeSceneDataStruct loaded = new GameCore.ChangeSceneDataStruct();
        // The saved JSON goes through its text form, so the round trip covers serialising and
        // parsing, not only copying the object in memory.
        loaded.LoadJSON(new JSONObject(saved.ToJSON().ToString()));
        System.Func<GameCore.ChangeSceneDataStruct, object[]> fields = d => new object[]
        {
            d.levelName, d.playerPos, d.positionType, d.characterDirection, d.SetRayPos, d.rayPos, d.rayPositionType, d.rayDirection, d.CustomizeCameraPos, d.CameraPos,
        };
        // All ten fields are compared as one ordered array, so a single field that is lost or
        // swapped fails the test.
        Assert.Equal(fields(saved), fields(loaded));
    }

    [Fact]
    public void MissingSaveFileGivesDefaults()
    {
        SavableManager manager = new GameObject("save").AddComponent<SavableManager>();
        Assert.False(manager.FileExists());
        manager.LoadData();
        // With no file, no scene data is set, and a new savable falls back to its default of 3.
        Assert.Null(SavableManager.SceneData);
        Assert.Equal(3f, new SavableFloat { id = "hp", IsGlobal = true, defaultValue = 3 }.Value);
    }

    [Fact]
    public void DeletingTheSaveClearsFileAndRecord()
    {
        SavableManager manager = new GameObject("save").AddComponent<SavableManager>();
        new SavableBoolean { id = "door", IsGlobal = true }.Value = true;
        VariableManager.SaveState(manager.filePath);
        Assert.True(manager.FileExists());

        manager.DeleteSavedData();

        Assert.False(manager.FileExists());
        // Deleting must also clear the in-memory record, not only the file. The check looks for
        // the key the door boolean was stored under.
        Assert.False(VariableManager.JsonRecord.HasField("boolean_door"));
    }
}
