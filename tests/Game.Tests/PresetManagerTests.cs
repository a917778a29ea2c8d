using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class PresetManagerTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "preset-" + Path.GetRandomFileName());
    readonly GameServer.Server m_Server = new GameServer.Server();

    public PresetManagerTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
        m_Server.Start("http://127.0.0.1:0/monochrome/");
        DataPath.DevAPIServerAddress_Local = m_Server.Prefix;
        using (var http = new HttpClient())
            http.PostAsync(m_Server.Prefix + "user/createUser.php", new FormUrlEncodedContent(new Dictionary<string, string> { ["nickname"] = "tester" })).Wait();
        PlayerPrefs.SetString("token", m_Server.Users[0].Token);
        foreach (GameId.TutorialType t in Enum.GetValues(typeof(GameId.TutorialType))) PlayerPrefs.SetInt(t.ToString(), 1);   // a returning player
    }

    public void Dispose()
    {
        Engine.Reset();
        m_Server.Stop();
        PlayerPrefs.Save();   // nothing left to write into the folder later
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

    // the costume screen as the game opens it after the title: the home scene, where the manager only takes the steps
    // that dress the unit (the rest of its start is the home job's), then the screen's start with the unit
    static HomeScene_Costume OpenCostumeScreen()
    {
        // the setup object the title leaves: online, at the Local server (as DebugManager.Init chooses)
        var setup = new GameObject("SetupAssetData");
        Host.Scenes.Set(setup.AddComponent<DebugManager>(), "m_OfflineMode", false);
        DataPath.APIServerAddress = DataPath.ResourceServerAddress = DataPath.DevAPIServerAddress_Local;
        foreach (Type t in new[] { typeof(UserData), typeof(Lib.FileManager), typeof(Lib.FileInstall) }) setup.AddComponent(t);
        Object.DontDestroyOnLoad(setup);
        Host.Scenes.Register();
        Engine.LoadScene(SceneName.Home);
        var home = Object.FindObjectOfType<HomeSceneManager>();
        home.enabled = false;
        var costume = home.GetComponent<HomeScene_Costume>();
        // the parts of the screen that its code finds by name or by parent, and the preset window shut
        foreach (string group in new[] { "UserEquipUIGroup", "AuditionCostumeUIGroup", "LiveCostumeUIGroup" }) Child(Get(costume, "m_UIMain"), group);
        GameObject presetUI = Get(costume, "m_PresetUI");
        presetUI.SetActive(false);
        GameObject select = Child(presetUI, "PresetSelect");
        select.AddComponent<RectTransform>();
        Child(select, "Background");
        Child(select, "Background_Black");
        Get(costume, "m_PresetListParent").transform.SetParent(Child(select, "Scroll").AddComponent<ScrollRect>().transform, false);
        GameObject list = Child(Get(costume, "m_UIMain"), "CostumeSelect");
        Child(Child(list, "Caption"), "Text").AddComponent<Text>();
        Get(costume, "m_CostumeListParent").transform.SetParent(Child(list, "Scroll").AddComponent<ScrollRect>().transform, false);
        home.StartCoroutine(home.CoLoad_PlayerInfo());
        Frames(10);
        home.StartCoroutine(home.CoInitPlayer());
        Frames(10);
        costume.ManualStart(Get(home, "m_Unit"));
        Frames(60);
        return costume;
    }

    static GameObject Get(Component c, string field) { return (GameObject)Host.Scenes.Get(c, field); }
    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // opens the preset window (the screen's preset button) and returns its first row, slot 1
    static PresetItemUIControl FirstPresetRow(HomeScene_Costume costume)
    {
        costume.OnClick_CostumePreset();
        Frames(30);
        return Get(costume, "m_PresetListParent").GetComponentsInChildren<PresetItemUIControl>()[0];
    }

    [Fact]
    public void ASavedPreset_IsStillThereAfterARestart_AndLoadingItEquipsItsCostume()
    {
        GameServer.User user = m_Server.Users[0];
        user.Costumes[2002] = new[] { 1, 4 };                  // owns idol top A and wears it
        user.Equip = new[] { 1001, 2002, 3001, -1 };
        HomeScene_Costume costume = OpenCostumeScreen();
        FirstPresetRow(costume).OnClick_SaveButton();

        // the player changes back to the basic top elsewhere, and the game starts again
        user.Equip = new[] { 1001, 2001, 3001, -1 };
        Engine.Reset();
        Engine.PersistentDataPath = Path.Combine(m_Folder, "elsewhere");
        Engine.PersistentDataPath = m_Folder;                  // PlayerPrefs are read again from their file
        costume = OpenCostumeScreen();
        Assert.Equal(2001, costume.ModelManager.UpperId);

        PresetItemUIControl row = FirstPresetRow(costume);
        Assert.Equal(2002, Get(row, "m_UpperbodyIconObj").GetComponent<CostumeDetailData>().m_ItemID);   // the row shows the saved top
        row.OnClick_LoadButton();
        Frames(60);

        Assert.Equal(2002, costume.ModelManager.UpperId);
        Assert.Equal(2002, UserData.GetInstance().UpperBody.m_CostumeID);
        Assert.Equal(new[] { 1001, 2002, 3001, -1 }, user.Equip);
    }
}
