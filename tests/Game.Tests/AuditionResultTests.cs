/*
 * Each test sets up a player on the session's game server at Home, partway through the first
 * audition, and then drives the game with a script of presses and frame waits. The script opens
 * the dungeon select, enters, closes the picture tutorial, pauses, gives up and dismisses the
 * result window. Each "show" step writes the visible UI texts into the session output as
 * "parent/child: text" lines, which the assertions search. The server's user record is checked
 * directly for what the game sent back.
 */
using System;
using Xunit;

// An audition's result at Home, after its last dungeon run: the effect, the result, the share and the scenario.
[Collection("Engine")]
public class AuditionResultTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new instance of this class for each test, so every test has its own session,
    /// and Dispose ends that session once the test is done.
    /// </summary>
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void TheLastRunGivenUp_ShowsTheResult_SharesIt_AndPlaysItsScenario()
    {
        // in the first audition, one run left, with the parameters that pass it (second to the 120 rival)
        GameServer.User user = m_Session.PlayerAtHome("Hana", u => { u.AuditionId = 1; u.AuditionRuns = 2; u.Params = new[] { 40, 30, 10, 30 }; u.AuditionCostume = u.Equip; });
        // The frame waits between presses give scene loads and window animations time to finish
        // before the next control is looked up and pressed.
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 1", "frames 200", "press HomeScene_DungeonSelect.OnClick_TopButton 0", "frames 60",
            "press DungeonEnterConfirmUIControl.m_EnterDungeonButton", "frames 400",
            // past the floor's picture tutorial, paused on the run: give up, yes
            "press TutorialManager.OnClick_Close", "frames 100",
            "press DungeonSceneManger.OnClick_PauseButton m_PauseButton", "frames 10", "press DungeonPauseUIControl.OnClick_GiveUp", "frames 10",
            "press DungeonReconUIControl.OnClick_Yes", "frames 300",
            "press GeneralWindowUIControl.OnClick_OK", "frames 100", "show",
            "press HomeScene_AuditionResult.OnClick_SendLineMessage", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton", "frames 60",
            "press HomeScene_AuditionResult.OnClickOKButton", "frames 300", "show");
        Assert.Contains("m_ResultUI/m_AuditionTitleText: [新人オーディション]", m_Session.Output);
        Assert.Contains("m_ResultUIControl/m_RivalBonusText: ライバル4人抜きボーナス", m_Session.Output);
        Assert.True(user.ShareRewardTaken);
        // The expected text holds a literal backslash followed by n, because the output writes a
        // line break inside a Text that way.
        Assert.Contains("m_MessageWindow/m_Text: 合格おめでとう\\nございます。", m_Session.Output);   // scene_audition_result_0001
        // Once the result has been acknowledged, the server's record has no pending result and no
        // current audition, which is marked by -1.
        Assert.Null(user.PendingResult);
        Assert.Equal(-1, user.AuditionId);
    }

    [Fact]
    public void ARejectedResult_MovesTheGaugeFromTheStoredTotal()
    {
        // one run left, below every rival and the reject values, with 5 experience stored: a gain of 20
        GameServer.User user = m_Session.PlayerAtHome("Iris", u => { u.AuditionId = 1; u.AuditionRuns = 2; u.Exp = 5; u.AuditionCostume = u.Equip; });
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 1", "frames 200", "press HomeScene_DungeonSelect.OnClick_TopButton 0", "frames 60",
            "press DungeonEnterConfirmUIControl.m_EnterDungeonButton", "frames 400", "press TutorialManager.OnClick_Close", "frames 10",
            "press DungeonSceneManger.OnClick_PauseButton m_PauseButton", "frames 10", "press DungeonPauseUIControl.OnClick_GiveUp", "frames 10",
            "press DungeonReconUIControl.OnClick_Yes", "frames 300", "press GeneralWindowUIControl.OnClick_OK", "frames 600", "show");
        Assert.False(user.PendingResult.m_Accepted);
        // The stored 5 plus the run's gain of 20 gives 25, shown padded to three digits against
        // the rank's 100.
        Assert.Contains("m_ResultUIControl/m_Exp: 025/100", m_Session.Output);
        // The same total of 25 appears padded to five digits, and the rank stays at 1 because 25
        // is below 100.
        Assert.Contains("m_ResultUIControl/m_TotalExp: 累計経験値:00025", m_Session.Output);
        Assert.Contains("m_ResultUIControl/m_IdolRank: 001", m_Session.Output);
    }

    [Fact]
    public void ASmallGainPartwayIntoARank_MovesTheGaugeInASecond_AndHomeKeepsTheWornAccessory()
    {
        // 60 of the first rank's 100 stored, a gain of 20, and an accessory worn on the default head
        m_Session.PlayerAtHome("Jade", u => { u.AuditionId = 1; u.AuditionRuns = 2; u.Exp = 60; u.Equip = new[] { 1001, 2001, 3001, 4001 }; u.AuditionCostume = u.Equip; });
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 1", "frames 200", "press HomeScene_DungeonSelect.OnClick_TopButton 0", "frames 60",
            "press DungeonEnterConfirmUIControl.m_EnterDungeonButton", "frames 400", "press TutorialManager.OnClick_Close", "frames 10",
            "press DungeonSceneManger.OnClick_PauseButton m_PauseButton", "frames 10", "press DungeonPauseUIControl.OnClick_GiveUp", "frames 10",
            "press DungeonReconUIControl.OnClick_Yes", "frames 300", "press GeneralWindowUIControl.OnClick_OK", "frames 600", "show",
            "press HomeScene_AuditionResult.OnClickOKButton", "frames 300");
        // The stored 60 plus the gain of 20 gives 80, still inside the first rank's 100, and the
        // 600 frames are enough for the gauge to reach it.
        Assert.Contains("m_ResultUIControl/m_Exp: 080/100", m_Session.Output);
        var home = UnityEngine.Object.FindObjectOfType<HomeSceneManager>();
        // This reads the manager's m_State and m_UnitModel fields by name, checking that Home is
        // back at its top menu and that the model still wears accessory 4001 from the fourth equip
        // slot.
        Assert.Equal("TopMenu", Host.Scenes.Get(home, "m_State").ToString());
        Assert.Equal(4001, ((PlayerModelManager)Host.Scenes.Get(home, "m_UnitModel")).AccId);
    }
}
