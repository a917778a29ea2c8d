using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[Collection("Engine")]
public class LiveNoteTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    // runs frames until the song has played the given seconds (the chart's notes are timed on it)
    static void PlayUntil(double seconds)
    {
        for (int i = 0; i < 900 && Lib.AudioManager.GetTimeBgm() < seconds * 1000.0; i++) Engine.Frame();
    }

    [Fact]
    public void ALeftNoteTappedOnTime_IsPerfect_CountsACombo_AndRaisesTheTension_ButOneTappedTooLateBreaksTheCombo()
    {
        // a returning player turns the music game on in the debug menu's Home page, and goes live from the live menu
        m_Session.PlayerAtHome("tester", u => u.Exp = 300);   // idol rank 3: the live menu is open
        m_Session.Run("press DebugManager.ChangeDebugView", "press DebugMenu.OnClick_TopMenu 2", "press DebugMenu.OnClick_HomeMenu 20",
            "press HomeSceneManager.OnClick_TopMenu 17", "frames 100",
            "press HomeScene_Live.OnClick_GoLive", "frames 10", "press GeneralConfirmWindowUIControl.m_YesButton", "frames 120");
        var game = Object.FindObjectOfType<LiveGameManager>();
        Func<string, GameObject> part = name => game.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
        double bar = 4 * 60.0 / 130;                                  // "#BPM 130": a bar is 1.846 s

        // "#00211:02000200": left taps at bar 2 and bar 2.5
        PlayUntil(2 * bar);
        Assert.True(game.enabled && Lib.AudioManager.GetTimeBgm() < 2 * bar * 1000 + 40, "the song did not reach its first note");
        game.OnPointerDownLeft(new PointerEventData(EventSystem.current));
        Engine.Frame();
        Assert.Equal("1", part("m_ComboViewText").GetComponent<Text>().text);
        Assert.True(part("m_ComboView").activeSelf);
        Assert.Equal((20f + 300f / 41 * 1.0f) / 100f, part("m_TensionGaurge").GetComponent<Image>().fillAmount, 4);   // tension 20 + a Perfect: 300 / 41 notes

        PlayUntil(2.5 * bar + 0.145);                                 // 0.145 s (785 counts) late: outside Good, inside Bad
        game.OnPointerDownLeft(new PointerEventData(EventSystem.current));
        Engine.Frame();
        Assert.False(part("m_ComboView").activeSelf);
        Assert.Equal((20f + 300f / 41 - 4f) / 100f, part("m_TensionGaurge").GetComponent<Image>().fillAmount, 4);

        // the taps go on, each note on time, past two enemies' deaths: a killing tap makes the next enemy where the
        // dead one stood, and no exception is thrown
        var channels = (List<LiveGameManager.NoteData>[])Host.Scenes.Get(game, "m_ChannelList");
        var enemies = new List<object> { Host.Scenes.Get(game, "m_EnemyStatus") };
        string errors = HostSession.Errors(() =>
        {
            for (int i = 0; i < 3000 && enemies.Count < 3; i++)
            {
                Engine.Frame();
                double now = (double)Host.Scenes.Get(game, "m_NowCount");
                Func<int, bool> due = ch => channels[ch].Any(n => n.end_type == 0 && n.note_object != null && Math.Abs(now - n.note_count) < 100);
                if (due(11)) game.OnPointerDownLeft(new PointerEventData(EventSystem.current));
                if (due(16)) game.OnPointerDownRight(new PointerEventData(EventSystem.current));
                object enemy = Host.Scenes.Get(game, "m_EnemyStatus");
                if (enemy != enemies.Last()) enemies.Add(enemy);
            }
            Engine.Frame();
        });
        Assert.Equal(3, enemies.Count);
        Assert.DoesNotContain("Exception", errors);
        Assert.True(part("m_ComboView").activeSelf);
        Assert.True(((Component)enemies.Last()).gameObject.activeInHierarchy);
    }
}
