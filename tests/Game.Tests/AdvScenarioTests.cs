using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class AdvScenarioTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "adv-" + Path.GetRandomFileName());
    readonly List<string> m_Shown = new List<string>();

    public AdvScenarioTests()
    {
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
        // the setup object the title leaves (local data, offline)
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("SetupAssetData", typeof(DebugManager), typeof(Lib.FileManager), typeof(UserData)));
    }

    public void Dispose()
    {
        Engine.Reset();
        PlayerPrefs.Save();   // nothing left to write into the folder later
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    static AdvTextController Text { get { return AdvSingleton<AdvSystemManager>.GetInstance().TextController; } }

    // the words in the message window's Text (the window breaks lines to fit its width)
    static string WindowText()
    {
        Text text = UnityEngine.Object.FindObjectOfType<AdvMessageWindow>().GetComponentsInChildren<Text>(true).First(t => t.name == "m_Text");
        return text.text.Replace("\n", "");
    }

    // runs frames until the page's text is fully shown (and recorded), or the starter has finished
    void RunToPageEnd(AdvSceneStarter starter)
    {
        for (int i = 0; i < 1500 && !starter.IsFinishedAdvSystem; i++)
        {
            Engine.Frame();
            if (Text.IsWaitNextText && (m_Shown.Count == 0 || m_Shown[m_Shown.Count - 1] != WindowText()))
            {
                m_Shown.Add(WindowText());
                return;
            }
        }
    }

    [Fact]
    public void Tutorial_PlaysPageByPageAsInputIsGiven_ShowsEachTextInTheWindow_AndFinishes()
    {
        // the tutorial scene starts its scenario by itself (TutorialAdvSceneManager)
        Host.Scenes.Register();
        Engine.LoadScene(SceneName.Tutorial_Adv);
        var starter = UnityEngine.Object.FindObjectOfType<AdvSceneStarter_Tutorial>();

        RunToPageEnd(starter);
        for (int i = 0; i < 60; i++) Engine.Frame();        // no input: the page stays
        Assert.Equal(new[] { "レッスンを始めます。" }, m_Shown);
        Assert.Equal("レッスンを始めます。", WindowText());

        while (!starter.IsFinishedAdvSystem && m_Shown.Count < 10)
        {
            Text.InputNextText();
            RunToPageEnd(starter);
        }

        Assert.True(starter.IsFinishedAdvSystem);
        Assert.Equal(new[] { "レッスンを始めます。", "右へ一歩、そしてターン。", "よくできました。" }, m_Shown);
        Assert.True(AdvSingleton<AdvSystemManager>.GetInstance().IsFinishedReadingAll);
    }

    [Fact]
    public void LiveScenarios_PlayedInARow_JumpFromTheEncoreLabelToOutro_AndTheTimedLastPageGoesOnByItself()
    {
        // Home's live menu plays them the first time it opens (the live-before scenario of the tutorial), for idol rank 3
        using var session = new HostSession();
        session.PlayerAtHome("Fay", u => { u.Exp = 300; u.Tutorial.m_BeforeLiveAdv = false; });
        session.Run("press HomeSceneManager.OnClick_TopMenu 17");
        var starter = UnityEngine.Object.FindObjectOfType<AdvSceneStarter_HomeScene_Live>();

        RunToPageEnd(starter);
        while (!starter.IsFinishedAdvSystem && m_Shown.Count < 4)
        {
            Text.InputNextText();
            RunToPageEnd(starter);
        }
        for (int i = 0; i < 150 && !starter.IsFinishedAdvSystem; i++) Engine.Frame();   // no input on the last page

        Assert.Equal(new[] { "いよいよ初めてのライブです。", "お客さんが待っていますよ。", "ライブおつかれさまでした。", "次のステージも楽しみですね。" }, m_Shown);
        Assert.True(starter.IsFinishedAdvSystem);
    }
}
