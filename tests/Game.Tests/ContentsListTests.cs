/*
 * Each test starts a fresh HostSession, which brings its own local server, data folder and engine
 * reset. The session logs in a player who has finished the tutorial. The test then drives the
 * contents menu through typed Host commands. Results are checked in three places: the text printed
 * by "show", the server's record of the user, and live engine objects.
 */
using System;
using Xunit;

// The contents menu: the player's points beside the list of stories from the server.
[Collection("Engine")]
public class ContentsListTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void TheContentsMenu_ShowsThePlayersPoints_AndTheServersStories()
    {
        GameServer.User user = m_Session.PlayerAtHome("Bob");
        m_Session.Run("press HomeSceneManager.ChangeMenu 5", "frames 120", "show");
        // The expected text is built from the account's own values formatted with "N0", so the
        // check holds whatever points the account starts with. The trailing newline stops a
        // shorter number from matching the start of a longer one.
        Assert.Contains("ContentsUI/m_Evoluta: " + user.PaidPoint.ToString("N0") + "\n", m_Session.Output);
        Assert.Contains("ContentsUI/m_Mangan: " + user.FreePoint.ToString("N0") + "\n", m_Session.Output);
        Assert.Contains("ContentsUI/m_InGameMoney: " + user.Money.ToString("N0") + "\n", m_Session.Output);
        Assert.Contains("/m_ContentsName: はじまりの物語", m_Session.Output);
        Assert.Contains("/m_ContentsName: ひみつの物語", m_Session.Output);
        // back on Home's top, the menu's points and lists are gone with it
        m_Session.Run("press HomeSceneManager.ChangeMenu 0", "frames 120", "show");
        // Only the output after the last "scene:" marker is searched, which is the second show.
        // The ContentsUI lines printed by the first show would otherwise fail the check.
        Assert.DoesNotContain("ContentsUI/", m_Session.Output.Substring(m_Session.Output.LastIndexOf("scene:")));
    }

    [Fact]
    public void ALockedMovie_OffersBuyButNotPlay_AndOnceBoughtPlays()
    {
        GameServer.User user = m_Session.PlayerAtHome("Mia");
        // Play is pressed once while the movie is still locked. That refused press leaves the
        // reason checked on the next assert. Play is pressed again after the purchase is confirmed
        // and its OK window closed.
        m_Session.Run("press HomeSceneManager.ChangeMenu 5", "frames 120", "press HomeScene_Contents.OnClick_MenuButton 0", "frames 120",
            "press ContentsMovieItem[2].m_PlayButton", "press ContentsMovieItem[2].m_BuyButton", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton",
            "frames 60", "press GeneralWindowUIControl.m_OKButton", "frames 30", "press ContentsMovieItem[2].m_PlayButton", "frames 30",
            "press GeneralWindowUIControl.m_OKButton", "frames 100", "press GeneralWindowUIControl.m_OKButton", "frames 10");
        Assert.Contains("ContentsMovieItem[2].m_PlayButton is not active and interactable", m_Session.Output);
        Assert.Equal(2, user.PaidPoint);   // 5 less the movie's 3
        // Playback counts only after the two OK windows that follow the second play press are
        // closed.
        Assert.Equal(CriManaPlayer.Status.Playing, UnityEngine.Object.FindObjectOfType<CriManaPlayer>().GetStatus());
    }

    [Fact]
    public void TabsSwitchedWhileTheMoviesLoad_ListEachMovieOnce()
    {
        m_Session.PlayerAtHome("Ivy");
        // The tabs switch 0, 2, 0 with no frames between them, so the movie tab's load starts
        // twice before either load finishes.
        m_Session.Run("press HomeSceneManager.ChangeMenu 5", "frames 120", "press HomeScene_Contents.OnClick_MenuButton 0",
            "press HomeScene_Contents.OnClick_MenuButton 2", "press HomeScene_Contents.OnClick_MenuButton 0", "frames 200");
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<ContentsMovieItem>().Length);   // the server's two movies
    }
}
