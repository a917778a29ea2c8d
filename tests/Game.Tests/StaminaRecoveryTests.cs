/*
 * Sets the server player's stamina to 5, opens the recovery window from Home's top, and presses
 * confirm before anything is chosen. It then chooses Evoluta and confirms. The asserts check the
 * spend, the full stamina, the success message, and the top display from the final "show".
 */
using System;
using System.Linq;
using Xunit;

// The stamina recovery window of Home's top: its buttons answer to the scene's manager, which posts the choice.
[Collection("Engine")]
public class StaminaRecoveryTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void RecoveringWithEvoluta_SpendsOne_AndFillsTheStamina()
    {
        GameServer.User user = m_Session.PlayerAtHome("Bob");
        user.Stamina = 5;
        // Marks the stamina as used just now, so the 5 is current when the window opens.
        user.LastUseStamina = DateTime.Now;
        m_Session.Run("press HomeSceneManager.ChangeMenu 6", "frames 60", "press HomeSceneManager.ChangeMenu 0", "frames 60",
            "press HomeSceneManager.OnClick_RecoverStaminaButton", "frames 30",
            "press RecoverStaminaConfirmUIControl.m_ConfirmButton",   // nothing chosen yet: not interactable
            "press RecoverStaminaConfirmUIControl.m_EvolutaButton", "press RecoverStaminaConfirmUIControl.m_ConfirmButton", "frames 60", "show");
        // The first confirm press is refused and logged, because no payment has been chosen.
        Assert.Contains("m_ConfirmButton is not active and interactable", m_Session.Output);
        Assert.Equal(new[] { 4, 20 }, new[] { user.PaidPoint, user.Stamina });
        Assert.Contains("m_Message: " + MessageData.m_MSG_RECOVEREDSTAMINA, m_Session.Output);
        // Splitting on "scene:" keeps only the last scene dump, so the 20/20 must appear after the
        // recovery.
        Assert.Contains("m_StaminaValue: 20/20", m_Session.Output.Split("scene:").Last());
    }
}
