using System;
using Xunit;

// The serial code window of the system menu: the confirm waits for sixteen characters, the server judges the code.
[Collection("Engine")]
public class SerialCodeTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void AnEmptyCodeCannotBeSent_AnUnknownOneIsRefused_AValidOneGivesItsPresent()
    {
        GameServer.User user = m_Session.PlayerAtHome("Sam");
        int presents = user.Presents.Count;
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 6", "frames 100", "press HomeScene_SystemMenu.OnClick_TopMenu 12", "frames 30",
            "press SerialInputUIControl.m_ConfirmButton",
            "type SerialInputUIControl.m_InputField ABCDABCDABCDABCD", "press SerialInputUIControl.m_ConfirmButton", "frames 60", "show");
        Assert.Contains("SerialInputUIControl.m_ConfirmButton is not active and interactable", m_Session.Output);
        Assert.Contains("シリアルキーが使用済みか", m_Session.Output);
        Assert.Equal(presents, user.Presents.Count);

        // the window stays open after a refusal: the right code in the same window
        m_Session.Run("type SerialInputUIControl.m_InputField MONO2017GIFT0001", "press SerialInputUIControl.m_ConfirmButton", "frames 60", "show");
        Assert.Contains("プレゼントを受け取りました", m_Session.Output);
        Assert.Equal(presents + 1, user.Presents.Count);
    }
}
