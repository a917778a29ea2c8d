/*
 * Checks LoadWait.AutoLoad on two scenes registered with the engine. SceneA builds the LoadWait
 * and GuiManager objects and SceneB is empty. Frames are stepped while the test records whether
 * the SSEffect loading display was up in SceneA. Each test gets its own temp folder as the
 * persistent data path, and Dispose deletes it.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class SceneChangeTests : IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "scene-" + Path.GetRandomFileName());

    public SceneChangeTests()
    {
        // Resets the engine first, so no scene or object from an earlier test is present.
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    // LoadWait.AutoLoad: the loading display is up in the scene being left, and gone once the next scene has loaded.
    [Fact]
    public void AutoLoad_ShowsTheLoadingDisplayUntilTheNextSceneHasLoaded()
    {
        Engine.RegisterScene("SceneA", () =>
        {
            new GameObject("System").AddComponent<LoadWait>();
            new GameObject("GuiManager").AddComponent<GuiManager>();
        });
        Engine.RegisterScene("SceneB", () => { });
        Engine.LoadScene("SceneA");
        // Keeps the System object, and so its LoadWait, alive when SceneA unloads, so it can
        // finish the change into SceneB.
        Object.DontDestroyOnLoad(GameObject.Find("System"));

        LoadWait.AutoLoad("SceneB");
        bool shownInSceneA = false;
        // Stops once SceneB is loaded and loading has ended; 300 frames bound the wait if that
        // never happens.
        for (int i = 0; i < 300 && (Application.loadedLevelName != "SceneB" || LoadWait.IsLoading()); i++)
        {
            // Uses |= so a single frame with the display up in SceneA is enough to pass.
            shownInSceneA |= LoadWait.IsLoading() && Object.FindObjectOfType<SSEffect>() != null && Application.loadedLevelName == "SceneA";
            Engine.Frame();
        }

        Assert.True(shownInSceneA);
        Assert.Equal("SceneB", Application.loadedLevelName);
        Assert.False(LoadWait.IsLoading());
        Assert.True(Object.FindObjectOfType<SSEffect>() == null);
    }
}
