using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

// A new player's first Home visit, after the tutorial dungeon and its lesson: Home's picture tutorial, then its first tip.
[Collection("Engine")]
public class FirstHomeVisitTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    // runs frames until the condition holds (or a limit passes)
    void FramesUntil(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++) m_Session.Run("frames 20");
    }

    static bool Live<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>() != null; }

    // the window the scene opened (not a blank one standing for the scene's own field)
    static T Window<T>() where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(w => w.gameObject.name.EndsWith("(Clone)"));
    }

    // the page the picture tutorial shows
    static string Page()
    {
        var tutorial = UnityEngine.Object.FindObjectOfType<TutorialManager>();
        var image = (UnityEngine.UI.Image)typeof(TutorialManager).GetField("m_ImageObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tutorial);
        return image.sprite == null ? null : image.sprite.name;
    }

    // taps the scenario on until the scene changes
    void TapUntilSceneLeaves(string scene)
    {
        FramesUntil(Live<AdvUGUIManager>);
        for (int i = 0; i < 20 && Application.loadedLevelName == scene; i++) m_Session.Run("press AdvUGUIManager.OnPointerDown", "frames 60");
    }

    [Fact]
    public void ANewPlayer_ReachesHome_ClosesItsPictureTutorial_AndGetsTheFirstTipsScenario()
    {
        // an account made on the server and stored on the device, with no tutorial done
        using (var http = new HttpClient())
            http.PostAsync(m_Session.Server.Prefix + "user/createUser.php", new FormUrlEncodedContent(
                new Dictionary<string, string> { ["nickname"] = "Alice" })).Result.Dispose();
        GameServer.User user = m_Session.Server.Users.Last();
        user.Birthday = "1990-01-01";
        PlayerPrefs.SetString("user_id", user.UserId);
        PlayerPrefs.SetString("password", user.Password);
        PlayerPrefs.SetString("token", user.Token);
        PlayerPrefs.SetString("nickname", "Alice");
        m_Session.Run("frames 30", "press TitleSceneManager.OnClick_Start");
        TapUntilSceneLeaves(SceneName.Title);
        // the tutorial dungeon: its picture tutorial, then the player is beaten and gives up (or reaches the goal)
        FramesUntil(Live<TutorialManager>);
        m_Session.Run("press TutorialManager.OnClick_Next", "press TutorialManager.OnClick_Close");
        FramesUntil(() => Window<DungeonRestartUIControl>() != null || Application.loadedLevelName != SceneName.Dungeon);
        if (Window<DungeonRestartUIControl>() != null)
        {
            Window<DungeonRestartUIControl>().OnClick_Cancel();
            m_Session.Run("frames 30");
            Window<DungeonReconUIControl>().OnClick_Yes();
        }
        // a unit that reached the goal gets the result instead: a tap on it goes on
        FramesUntil(() => { m_Session.Run("press DungeonSceneManger.OnClick_ResultButton 0"); return Application.loadedLevelName == SceneName.Tutorial_Adv; });
        TapUntilSceneLeaves(SceneName.Tutorial_Adv);
        FramesUntil(Live<TutorialManager>);
        Assert.Equal(SceneName.Home, Application.loadedLevelName);
        Assert.Equal("tutorial_home_01_01", Page());   // home_01's first page, over Home
        m_Session.Run("press TutorialManager.OnClick_Next", "frames 10");
        Assert.Equal("tutorial_home_01_02", Page());

        // the server's two notices, one after the other: each closed with its OK
        m_Session.Run("press TutorialManager.OnClick_Close", "frames 100", "press GeneralWindowUIControl.m_OKButton", "frames 30", "press GeneralWindowUIControl.m_OKButton");
        FramesUntil(() => !Live<TutorialManager>() && Live<HomeSceneOperateTutorialWindow>());
        m_Session.Run("frames 100", "show");
        Assert.Equal(1, PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString()));
        Assert.True(user.Tutorial.m_Home);
        Assert.Contains("m_PopUpMessageSystemWindow/m_Text: Gショップで衣\\n装を買ってみま\\nしょう", m_Session.Output);
    }
}
