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
        Engine.Reset();
        Engine.PersistentDataPath = m_Folder;
    }

    public void Dispose()
    {
        Engine.Reset();
        if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
    }

    [Fact]
    public void AutoLoad_ShowsTheLoadingDisplay_BuildsTheNextSceneFromTheTable_AndKeepsOnlyDontDestroyOnLoad()
    {
        Engine.RegisterScene("SceneA", () =>
        {
            new GameObject("System").AddComponent<LoadWait>();
            new GameObject("GuiManager").AddComponent<GuiManager>();
            new GameObject("Stage");
        });
        Engine.RegisterScene("SceneB", () => new GameObject("StageB"));
        Engine.LoadScene("SceneA");
        GameObject system = GameObject.Find("System");
        GameObject stage = GameObject.Find("Stage");
        Object.DontDestroyOnLoad(system);

        LoadWait.AutoLoad("SceneB");
        bool upInSceneA = false, shownInSceneA = false;
        for (int i = 0; i < 300 && (Application.loadedLevelName != "SceneB" || LoadWait.IsLoading()); i++)
        {
            upInSceneA |= LoadWait.IsLoading() && Application.loadedLevelName == "SceneA";
            shownInSceneA |= Object.FindObjectOfType<SSEffect>() != null && Application.loadedLevelName == "SceneA";
            Engine.Frame();
        }

        Assert.True(upInSceneA);
        Assert.True(shownInSceneA);
        Assert.True(Object.FindObjectOfType<SSEffect>() == null);
        Assert.Equal("SceneB", Application.loadedLevelName);
        Assert.False(LoadWait.IsLoading());
        Assert.NotNull(GameObject.Find("StageB"));
        Assert.True(stage == null);
        Assert.True(system != null && system.GetComponent<LoadWait>() != null);
    }
}
