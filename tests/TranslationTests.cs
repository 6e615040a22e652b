using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class TranslationTests
{
    [Fact]
    public void AutoFormatBreaksAtTheSpaceBeforeAnOverflowingWord()
    {
        Assert.Equal("one two\nthree", TranslationManager.AutoFormat("one two three", 9));
        Assert.Equal("abcd\nefgh", TranslationManager.AutoFormat("abcdefgh", 4));
        Assert.Equal("a^b\nc", TranslationManager.AutoFormat("a^b\nc", 2));
    }

    [Fact]
    public void SentencesWrittenToTheTableAreReadBack()
    {
        TranslationManager manager = EmptyTable();
        Assert.Equal(TranslationManager.LayoutType.horizontal, manager.Layout);

        string id = manager.AddSentences("Hall", "door", "It is locked.");
        string seq = manager.AddSequenceSentence("Hall", "talk", new List<string> { "Hello.", "Who is there?" });

        TranslationManager reread = new TranslationManager();
        reread.LoadingTranslationFiles();
        Assert.Equal("#Hall_door_1", id);
        Assert.Equal("It is locked.", reread.Translate(id));
        Assert.Equal(new List<string> { "Hello.", "Who is there?" }, reread.TranslateSequence(seq));
        Assert.Equal(new List<string> { "#unknown" }, reread.TranslateSequence("#unknown"));
    }

    // J29 in the horizontal layout: a page without a layout of that kind saves its own meshes' texts to the table, and
    // a page of that id reads them back into its meshes.
    [Fact]
    public void PageWithoutAHorizontalLayoutSavesAndReadsItsTexts()
    {
        EmptyTable();
        new HostRun("Scene14_HealthCenter", null, Application.dataPath).Run("wait 1");
        NotePageInterface page = Page("Torn page"), copy = Page("");
        page.UpdateTranslation();
        copy.TextsID = page.TextsID;
        copy.CheckDic();
        Assert.Equal("Torn page", copy.allTextMeshes[0].text);
    }

    static NotePageInterface Page(string text)
    {
        NotePageInterface page = new GameObject("Diary").AddComponent<NotePageInterface>();
        page.allTextMeshes.Add(new GameObject("Line").AddComponent<TextMesh>());
        page.allTextMeshes[0].text = text;
        return page;
    }

    // A cell left out of the table reads empty: a sequence keeps that place and reads the cells after it.
    [Fact]
    public void ACellLeftOutOfTheTableReadsEmpty()
    {
        TranslationManager manager = EmptyTable();
        string seq = manager.AddSequenceSentence("Hall", "talk", new List<string> { "Hello.", "...", "Who is there?" });
        string id = manager.AddSentences("Hall", "door", "It is locked.");
        string file = Application.dataPath + "/8_Translations/en.xls";
        HSSFWorkbook book;
        using (FileStream fs = File.OpenRead(file)) book = new HSSFWorkbook(fs);
        ISheet sheet = book.GetSheet("Hall");
        sheet.GetRow(1).RemoveCell(sheet.GetRow(1).GetCell(2));
        sheet.GetRow(2).RemoveCell(sheet.GetRow(2).GetCell(1));
        using (FileStream fs = File.Create(file)) book.Write(fs);

        TranslationManager reread = new TranslationManager();
        reread.LoadingTranslationFiles();
        Assert.Equal(new List<string> { "Hello.", "", "Who is there?" }, reread.TranslateSequence(seq));
        Assert.Equal("", reread.Translate(id));
    }

    // A translation manager over an Assets folder of its own that holds only the config (no tables yet).
    internal static TranslationManager EmptyTable()
    {
        string data = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(data + "/8_Translations");
        File.Copy(System.AppContext.BaseDirectory + "Assets/8_Translations/config.json", data + "/8_Translations/config.json");
        Application.dataPath = data;
        TranslationManager manager = new TranslationManager();
        manager.LoadingTranslationFiles();
        return manager;
    }
}
