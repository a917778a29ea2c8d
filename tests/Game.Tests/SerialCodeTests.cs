using System;
using System.Linq;
using Xunit;

// The serial code window of the system menu: its buttons answer to the scene's manager.
[Collection("Engine")]
public class SerialCodeTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void AnUnknownCode_IsRefused_AndTheCatalogueCode_SendsItsPresent()
    {
        GameServer.User user = m_Session.PlayerAtHome("Bob");
        int presents = user.Presents.Count;
        m_Session.Run("press HomeSceneManager.ChangeMenu 6", "frames 60", "press HomeScene_SystemMenu.OnClick_TopMenu 12", "frames 10",
            "type SerialInputUIControl.m_InputField MONO2017GIFT0009", "press SerialInputUIControl.m_ConfirmButton", "frames 30", "show");
        Assert.Contains("シリアルキーが使用済みか\\n間違っています。", m_Session.Output);
        Assert.Equal(presents, user.Presents.Count);

        m_Session.Run("type SerialInputUIControl.m_InputField MONO2017GIFT0001", "press SerialInputUIControl.m_ConfirmButton", "frames 30", "show");
        Assert.Contains("プレゼントを受け取りました。\\n<size=20>マンガン 50コ</size>", m_Session.Output);
        Assert.Equal(new[] { 6002, 50 }, new[] { user.Presents.Last().m_ItemID, user.Presents.Last().m_NumItem });
        Assert.Equal(presents + 1, user.Presents.Count);
    }
}
