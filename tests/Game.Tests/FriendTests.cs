/*
 * Makes two extra accounts by posting straight to the local server, and each sends the player a
 * friend request. The test then drives the system menu's friend pages and checks both the printed
 * output and the server's friend list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Xunit;

// Friends in the system menu: the invite window checks the code's form, one player's request is declined (the friend
// count stays), another's is accepted, and the friend is deleted.
[Collection("Engine")]
public class FriendTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    /// <summary>
    /// Waits for the server's answer and discards it.
    /// </summary>
    void Post(string path, Dictionary<string, string> form)
    {
        using (var http = new HttpClient()) http.PostAsync(m_Session.Server.Prefix + path, new FormUrlEncodedContent(form)).Wait();
    }

    [Fact]
    public void AWrongCodeTakesTheNotice_ARequestIsDeclined_AnotherAccepted_ThenTheFriendDeleted()
    {
        GameServer.User user = m_Session.PlayerAtHome("Fay");
        // two other players ask from their own devices
        foreach (string nickname in new[] { "Rex", "Sue" })
        {
            Post("user/createUser.php", new Dictionary<string, string> { ["nickname"] = nickname });
            // Server.Users.Last() is the account just created, so each request carries that
            // account's token and the player's SocialId as the invite code.
            Post("friend/inputFriendCode.php", new Dictionary<string, string> { ["token"] = m_Session.Server.Users.Last().Token, ["friend_invite_code"] = user.SocialId });
        }

        // "12-45" is typed into the invite field and sent. The notice expected on the next assert
        // must appear in the show taken before Cancel closes the window.
        m_Session.Run("press HomeSceneManager.OnClick_TopMenu 6", "frames 100", "press HomeScene_SystemMenu.OnClick_TopMenu 23", "frames 200",
            "press HomeScene_SystemMenu.OnClick_OpenFriendInviteWindow", "frames 30",
            "type FriendInviteCodeInputUIControl.m_InputField 12-45", "press FriendInviteCodeInputUIControl.m_SendButton", "frames 30", "show",
            "press FriendInviteCodeInputUIControl.m_CancelButton", "frames 30");
        Assert.Contains("正しいフレンドID", m_Session.Output);

        // List type 1 lists the two requests. Deleting the row at index 2 and confirming declines
        // one of them.
        m_Session.Run("press HomeScene_SystemMenu.ChangeFriendListType 1", "frames 200", "press FriendListUserUIControl[2].m_Delete", "frames 30",
            "press GeneralConfirmWindowUIControl.m_YesButton", "frames 200", "press GeneralWindowUIControl.m_OKButton", "frames 200", "show");
        Assert.DoesNotContain("フレンド：-01", m_Session.Output);

        // Only one request is left, so the unindexed Accept targets it. Single then fails if the
        // server holds anything but that one friendship.
        m_Session.Run("press FriendListUserUIControl.m_Accept", "frames 30",
            "press GeneralConfirmWindowUIControl.m_YesButton", "frames 200");
        Assert.True(m_Session.Server.Friends.Single().Accepted, m_Session.Output);

        // List type 0 lists accepted friends. Deleting the only one should leave the server's
        // friend list empty.
        m_Session.Run("press HomeScene_SystemMenu.ChangeFriendListType 0", "frames 200", "press FriendListUserUIControl.m_Delete", "frames 30",
            "press GeneralConfirmWindowUIControl.m_YesButton", "frames 200");
        Assert.Empty(m_Session.Server.Friends);
    }
}
