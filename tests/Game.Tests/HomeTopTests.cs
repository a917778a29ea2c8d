/*
 * Each test logs a player into Home's top menu and checks what it loaded from the local server.
 * The checks cover banner file names read from a private field, the notice ticker text, the notice
 * windows shown in turn, and the URL a banner tap hands to the web view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using Object = UnityEngine.Object;

// Home's top menu: its banner and notice requests, made beside the user's status request, each read their own answer.
[Collection("Engine")]
public class HomeTopTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void HomesTop_ShowsTheServersBannersAndNoticeTicker_WithNoErrorWindow()
    {
        m_Session.PlayerAtHome("Bob");
        m_Session.Run("show");
        // m_BannerList is private and read by name, and the assert compares in order, so the
        // server's banner order counts.
        var banners = (List<EventBannerData>)Host.Scenes.Get(Object.FindObjectOfType<HomeSceneManager>(), "m_BannerList");
        Assert.Equal(new[] { "banner_tips", "banner_gacha" }, banners.Select(b => b.m_Filename));
        Assert.Contains("m_InfomationText: ゲームサーバー(ローカル)に接続しています", m_Session.Output);
        Assert.DoesNotContain("エラーコード", m_Session.Output);
    }

    [Fact]
    public void HomesNotices_ComeOneAfterTheOther_EachClosedWithItsOK_AndOnlyOnce()
    {
        // The two login notices are left open so the test can read and close them itself.
        m_Session.PlayerAtHome("Bob", closeNotices: false);
        foreach (string notice in new[] { "ログインボーナス: 毎日ログインして、プレゼントボックスでボーナスを受け取ろう。", "ガチャイベント: ティアラピックアップガチャを開催中です。" })
        {
            // Only one notice window is expected at a time. Its title and message are joined with
            // ": " to match each expected entry in order.
            var window = Object.FindObjectOfType<GeneralWindowUIControl>();
            Assert.Equal(notice, window.Title.text + ": " + window.Message.text);
            m_Session.Run("press GeneralWindowUIControl.m_OKButton", "frames 30");
        }
        // the next visit of Home's top brings none
        m_Session.Run("press HomeSceneManager.ChangeMenu 0", "frames 200");
        // No window after the revisit shows that each notice is shown only once.
        Assert.Null(Object.FindObjectOfType<GeneralWindowUIControl>());
    }

    [Fact]
    public void TappingTheFirstBanner_OpensItsPage_WithThePlayersRank()
    {
        m_Session.PlayerAtHome("Bob", u => u.Exp = 300);   // idol rank 3
        m_Session.Run("press 0", "frames 30");
        // The URL must carry the player's rank and the platform. Every live WebViewObject's
        // private m_Url is searched, so it is enough that any one of them holds the URL.
        Assert.Contains(m_Session.Server.Prefix + "info/tips.php?flag=normal&rank=3&platform=android",
            Object.FindObjectsOfType<WebViewObject>().Select(v => Host.Scenes.Get(v, "m_Url")));
    }
}
