using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class LiveNoteTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "live-" + Path.GetRandomFileName());
    readonly GameServer.Server m_Server = new GameServer.Server();

    public LiveNoteTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
        m_Server.Start("http://127.0.0.1:0/monochrome/");
        DataPath.DevAPIServerAddress_Local = m_Server.Prefix;
        using (var http = new HttpClient())
            http.PostAsync(m_Server.Prefix + "user/createUser.php", new FormUrlEncodedContent(new Dictionary<string, string> { ["nickname"] = "tester" })).Wait();
        PlayerPrefs.SetString("token", m_Server.Users[0].Token);

        // what the title leaves behind: the setup object, online at the Local server (as DebugManager.Init chooses),
        // with the music game switched on (an inspector value)
        var setup = new GameObject("SetupAssetData");
        var debug = setup.AddComponent<DebugManager>();
        Host.Scenes.Set(debug, "m_OfflineMode", false);
        Host.Scenes.Set(debug, "m_LiveGameOn", true);
        DataPath.APIServerAddress = DataPath.ResourceServerAddress = DataPath.DevAPIServerAddress_Local;
        // downloads go where the sounds are bound from: on a device both paths are fixed in the one persistent folder,
        // here each was fixed in the folder of whichever test touched it first
        DataPath.FileInstallPath = SoundDataName.SoundInstallPath;
        foreach (Type t in new[] { typeof(UserData), typeof(Lib.FileManager), typeof(Lib.FileInstall), typeof(EnemyDatabase) }) setup.AddComponent(t);
        // the enemies' common prefab, one for each base type (the setup prefab's list)
        var shelf = new GameObject("Prefabs");
        shelf.SetActive(false);
        Object.DontDestroyOnLoad(shelf);
        var enemyBase = new GameObject("EnemyBase");
        enemyBase.transform.SetParent(shelf.transform);
        foreach (Type t in new[] { typeof(Rigidbody), typeof(CapsuleCollider), typeof(UnitStatus), typeof(BarGauge), typeof(Enemy) }) enemyBase.AddComponent(t);
        enemyBase.GetComponent<UnitStatus>().m_Type = UnitStatus.UnitType.Enemy;
        Host.Scenes.Set(setup.GetComponent<EnemyDatabase>(), "m_BasePrefabList", Enum.GetValues(typeof(EnemyDatabase.BaseType)).Cast<EnemyDatabase.BaseType>()
            .Select(t => new EnemyDatabase.BasePrefabData { m_BaseType = t, m_Prefab = enemyBase }).ToList());
        Object.DontDestroyOnLoad(setup);
    }

    public void Dispose()
    {
        Engine.Reset();
        m_Server.Stop();
        PlayerPrefs.Save();   // nothing left to write into the folder later
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        if (Directory.Exists(DataPath.FileInstallPath)) Directory.Delete(DataPath.FileInstallPath, true);   // the downloads
    }

    // runs frames until the song has played the given seconds (the chart's notes are timed on it)
    static void PlayUntil(double seconds)
    {
        for (int i = 0; i < 900 && Lib.AudioManager.GetTimeBgm() < seconds * 1000.0; i++) Engine.Frame();
    }

    [Fact]
    public void ALeftNoteTappedOnTime_IsPerfect_CountsACombo_AndRaisesTheTension_ButOneTappedTooLateBreaksTheCombo()
    {
        Host.Scenes.Register();
        Engine.LoadScene(SceneName.Live);
        var game = Object.FindObjectOfType<LiveGameManager>();
        // in the scene: the enemy data (EnemyDatabase online) hands its skills and conditions to these managers,
        // and the music game plays with the unit on the stage
        new GameObject("DungeonSkillManager").AddComponent<DungeonSkillManager>();
        new GameObject("DungeonConditionManager").AddComponent<DungeonConditionManager>();
        var unit = (GameObject)Host.Scenes.Get(Object.FindObjectOfType<LiveSceneManger>(), "m_Unit");
        Host.Scenes.Set(game, "m_Unit", unit);
        Host.Scenes.Set(game, "m_PlayerModelManager", unit.GetComponent<PlayerModelManager>());
        Func<string, GameObject> part = name => game.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        double bar = 4 * 60.0 / 130;                                  // "#BPM 130": a bar is 1.846 s

        // "#00211:02000200": left taps at bar 2 and bar 2.5
        PlayUntil(2 * bar);
        Assert.True(game.enabled && Lib.AudioManager.GetTimeBgm() < 2 * bar * 1000 + 40, "the song did not reach its first note");
        game.OnPointerDownLeft(new PointerEventData(EventSystem.current));
        Engine.Frame();
        Assert.Equal("1", part("m_ComboViewText").GetComponent<Text>().text);
        Assert.True(part("m_ComboView").activeSelf);
        Assert.Equal((20f + 300f / 41 * 1.0f) / 100f, part("m_TensionGaurge").GetComponent<Image>().fillAmount, 4);   // tension 20 + a Perfect: 300 / 41 notes

        PlayUntil(2.5 * bar + 0.145);                                 // 0.145 s (785 counts) late: outside Good, inside Bad
        game.OnPointerDownLeft(new PointerEventData(EventSystem.current));
        Engine.Frame();
        Assert.False(part("m_ComboView").activeSelf);
        Assert.Equal((20f + 300f / 41 - 4f) / 100f, part("m_TensionGaurge").GetComponent<Image>().fillAmount, 4);
    }
}
