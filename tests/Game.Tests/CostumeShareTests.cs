/*
 * Opens the costume menu for a logged-in player and shares a screenshot. It then checks four
 * things: the file sits in the storage image folder and not the plain image folder, no
 * save-failure message was printed, and the server marked the share reward as taken.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// Sharing the costume menu's screenshot: the capture is moved to the device's storage, shared, and rewarded.
[Collection("Engine")]
public class CostumeShareTests : IDisposable
{
    readonly HostSession m_Session = new HostSession();

    public void Dispose() { m_Session.Dispose(); }

    [Fact]
    public void SharingAScreenshot_MovesItToStorage_AndTakesTheReward()
    {
        GameServer.User user = m_Session.PlayerAtHome("Bob");
        m_Session.Run("press HomeSceneManager.ChangeMenu 2", "frames 120", "press HomeScene_Costume.ShareScreenShot", "frames 60", "show");
        Assert.True(File.Exists(DataPath.GetStorageImageDirectory() + "/share_ss.png"));
        Assert.False(File.Exists(DataPath.GetImageDirectory() + "/share_ss.png"));
        Assert.DoesNotContain("画像の保存に失敗しました", m_Session.Output);
        Assert.True(user.ShareRewardTaken);
    }
}
