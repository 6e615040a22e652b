using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SaveRecordTests
{
    public SaveRecordTests()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        VariableManager.killRecord();
    }

    [Fact]
    public void SavablesRoundTripThroughTheSaveFile()
    {
        SavableBoolean door = new SavableBoolean { id = "door", IsGlobal = true };
        SavableFloat hp = new SavableFloat { id = "hp", IsGlobal = true, defaultValue = 3 };
        SavableBooleanList pages = new SavableBooleanList { id = "pages", IsGlobal = true, defaultValue = new List<bool> { false, false } };
        door.Value = true;
        hp.Value = 1.5f;
        pages.Value = new List<bool> { true, false, true };
        VariableManager.SaveState("save.json");

        VariableManager.killRecord();
        Assert.False(door.Value);
        VariableManager.killRecord();
        VariableManager.LoadState("save.json");

        Assert.True(door.Value);
        Assert.Equal(1.5f, hp.Value);
        Assert.Equal(new List<bool> { true, false, true }, pages.Value);
    }

    [Fact]
    public void MissingSaveFileGivesDefaults()
    {
        SavableManager manager = new GameObject("save").AddComponent<SavableManager>();
        Assert.False(manager.FileExists());
        manager.LoadData();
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
        Assert.False(VariableManager.JsonRecord.HasField("boolean_door"));
    }
}
