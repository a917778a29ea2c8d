using System;
using UnityEngine;
using Xunit;

// Home's top menu, reached from the title by a returning player.
[Collection("Engine")]
public class HomeTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void AReturningPlayer_StartsAtTheTitle_AndReachesHomesTopMenu()
    {
        m_Session.PlayerAtHome("Bob");
        m_Session.Run("show");
        Assert.True(SceneName.Home == Application.loadedLevelName, m_Session.Output);
        Assert.Contains("Bob", m_Session.Output);
    }
}
