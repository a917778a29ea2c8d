/*
 * Types slider values on the options page, then uses "show" to dump the scene to Output. BGM 3 is
 * kept as 0.3, so prefs hold value / 10. SE 12 is held to 10 on screen and 1.0 in prefs, so 10 is
 * the top of the range.
 */
using System;
using UnityEngine;
using Xunit;

// The volume sliders of the system menu's options: a new value is shown and kept in PlayerPrefs.
[Collection("Engine")]
public class OptionsVolumeTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void MovingTheSliders_KeepsTheVolumes_WithinTheirRange()
    {
        m_Session.PlayerAtHome("Bob");
        m_Session.Run("press HomeSceneManager.ChangeMenu 6", "frames 60", "press HomeScene_SystemMenu.OnClick_TopMenu 21", "frames 30",
            "type HomeScene_SystemMenu.m_BGMVolumeSlider 3", "type HomeScene_SystemMenu.m_SEVolumeSlider 12", "show");
        // The third argument is the precision: the floats must match to three decimal places.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat(Lib.AudioManager.m_BGMVolumeKey), 3);
        Assert.Equal(1f, PlayerPrefs.GetFloat(Lib.AudioManager.m_SEVolumeKey), 3);
        Assert.Contains("m_BGMVolume: 3", m_Session.Output);
        Assert.Contains("m_SEVolume: 10", m_Session.Output);
    }
}
