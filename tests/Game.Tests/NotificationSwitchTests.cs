/*
 * Drives a returning player's Home session through the system menu's options page with Host
 * commands, then switches notifications off and back on. After each switch it checks the
 * PlayerPrefs flag under PushNotificationManager's key and the on-button's ImageSwap state.
 * Finally it checks that a registration id is present again.
 */
using System;
using UnityEngine;
using Xunit;

// The notification switch of the system menu's options: the push plug-in's receive flag, kept as the device keeps it.
[Collection("Engine")]
public class NotificationSwitchTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    /// <summary>
    /// Reads the private m_PNSOnButton through Host.Scenes.Get; its ImageSwap.SwapFlag is what the
    /// asserts treat as the "on" display.
    /// </summary>
    bool OnShown() { return ((Component)Host.Scenes.Get(UnityEngine.Object.FindObjectOfType<HomeScene_SystemMenu>(), "m_PNSOnButton")).GetComponent<Lib.ImageSwap>().SwapFlag; }

    [Fact]
    public void TurningNotificationsOff_ThenOn_KeepsTheFlag_AndRegistersAgain()
    {
        m_Session.PlayerAtHome("Bob");
        m_Session.Run("press HomeSceneManager.ChangeMenu 6", "frames 60", "press HomeScene_SystemMenu.OnClick_TopMenu 21", "frames 30");
        Assert.True(OnShown());

        m_Session.Run("press HomeScene_SystemMenu.SetPNSState false", "frames 30");
        // The flag is kept as an int, 0 for off and 1 for on.
        Assert.Equal(0, PlayerPrefs.GetInt(PushNotificationManager.m_NotificationActivateKeyName));
        Assert.False(OnShown());

        m_Session.Run("press HomeScene_SystemMenu.SetPNSState true", "frames 30");
        Assert.Equal(1, PlayerPrefs.GetInt(PushNotificationManager.m_NotificationActivateKeyName));
        Assert.True(OnShown());
        // Switching back on must register with the push service again, which leaves a non-empty
        // RegisterId.
        Assert.NotEqual("", PushNotificationManager.GetInstance().RegisterId);
    }
}
