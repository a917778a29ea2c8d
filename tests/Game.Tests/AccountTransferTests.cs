using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using Xunit;

// The account transfer through the title's transfer window, on a fresh install, to a user who issued a code.
[Collection("Engine")]
public class AccountTransferTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    void Post(string path, string field, string value)
    {
        using (var http = new HttpClient())
            http.PostAsync(m_Session.Server.Prefix + path, new FormUrlEncodedContent(new Dictionary<string, string> { [field] = value })).Wait();
    }

    string[] Messages()
    {
        return UnityEngine.Object.FindObjectsOfType<GeneralWindowUIControl>().Select(w => w.Message.text).ToArray();
    }

    [Fact]
    public void AWrongCodeTakesTheTransferErrorPath_TheRightCodeStoresThatUserOnTheDevice()
    {
        Post("user/createUser.php", "nickname", "Carol");
        GameServer.User user = m_Session.Server.Users.Last();
        Post("user/updateInheritCode.php", "token", user.Token);
        string code = user.InheritCode, wrong = code.Substring(1) + code[0];   // of the right form: the server refuses it

        // a player on a new phone who opens the transfer window straight from the title
        m_Session.Run("frames 30", "press TitleSceneManager.OpenInheritWindow", "frames 10", "press GeneralWindowUIControl.m_OKButton", "frames 30",
            "type InheritInputUIControl.m_UserIdInputField " + user.UserId,
            "type InheritInputUIControl.m_InheritCodeInputField " + wrong,
            "press InheritInputUIControl.OnClick_Confirm", "frames 60");
        Assert.Contains(ErrorCodeList.E450, Messages());
        Assert.False(PlayerPrefs.HasKey("user_id"));

        m_Session.Run("type InheritInputUIControl.m_InheritCodeInputField " + code, "press InheritInputUIControl.OnClick_Confirm", "frames 60");
        Assert.Contains(MessageData.m_MSG_IS_INHERIT_SUCCESS_2, Messages());
        Assert.Equal(user.UserId, PlayerPrefs.GetString("user_id"));
        Assert.Equal(user.Token, PlayerPrefs.GetString("token"));
    }
}
