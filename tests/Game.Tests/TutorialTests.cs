using System;
using UnityEngine;
using Xunit;

// A new player's tutorial through the Host's commands, from the title: the dungeon's floor played by attack taps,
// its result, the lesson scenario, and the first visit to Home.
[Collection("Engine")]
public class TutorialTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    bool Live<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>() != null; }

    [Fact]
    public void TheTutorialFloor_PlayedByTaps_LeadsThroughTheLessonScenario_ToHomesTopMenu()
    {
        m_Session.Run("frames 30", "press TitleSceneManager.OnClick_Start", "frames 10", "press TermsOfUseUIControl.OnClick_Yes",
            "type NickNameInputUIControl.m_InputField Alice", "frames 30", "press NickNameInputUIControl.OnClick_InputConfirm", "frames 100",
            "type BirthdayInputUIControl.m_YearMenu 1990", "press BirthdayInputUIControl.OnClick_Confirm", "frames 300");
        for (int i = 0; i < 20 && Application.loadedLevelName == SceneName.Title; i++) m_Session.Run("press AdvUGUIManager.OnPointerDown", "frames 60");
        m_Session.Run("frames 300", "press TutorialManager.OnClick_Next", "frames 10", "press TutorialManager.OnClick_Close", "frames 30");
        Assert.Equal(SceneName.Dungeon, Application.loadedLevelName);

        // taps until the result shows, or until the unit falls: then giving up ends the floor
        for (int i = 0; i < 200 && !Live<DungeonResultUIControl>() && !Live<DungeonRestartUIControl>(); i++)
            m_Session.Run("press AttackInputArea.OnPointerDown", "frames 5");
        m_Session.Run("frames 150", "press DungeonRestartUIControl.OnClick_Cancel", "press DungeonReconUIControl.OnClick_Yes", "frames 60",
            "press DungeonSceneManger.OnClick_ResultButton 0", "frames 300");
        Assert.Equal(SceneName.Tutorial_Adv, Application.loadedLevelName);

        for (int i = 0; i < 20 && Application.loadedLevelName == SceneName.Tutorial_Adv; i++) m_Session.Run("press AdvUGUIManager.OnPointerDown", "frames 60");
        m_Session.Run("frames 300", "press TutorialManager.OnClick_Close", "frames 100", "show");
        Assert.Equal(SceneName.Home, Application.loadedLevelName);
        Assert.Contains("HomeUIControl/m_UserName: Alice", m_Session.Output);
        Assert.True(Assert.Single(m_Session.Server.Users).Tutorial.m_Home);   // the end of the tutorial, posted
        Assert.Equal(1, PlayerPrefs.GetInt(GameId.TutorialType.Home.ToString()));
    }
}
