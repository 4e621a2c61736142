using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Scene bundles and asset bundles loaded by ResourceManager's coroutines.
public class AssetLoadingTests
{
    class Counting : LoadFinishedProcessor
    {
        public int Loaded;
        public int Failed;
        public override void OnLoadAssetFinished(UnityEngine.Object obj) { Loaded++; }
        public override void OnLoadAssetFinishedFailed(UnityEngine.Object obj) { Failed++; }
    }

    // The scene the loading form waits for, of the login and of each map in the map table (a map's
    // scene is its name), loads from its bundle to the end.
    [Fact]
    public void TheLoginsAndEachMapsSceneBundleLoads()
    {
        Client.EnterWorld();
        List<string> scenes = MapInfo.mTemplateList.Values.Select(m => m.name).ToList();
        Assert.Contains("wolfden", scenes);
        scenes.Add(AppGame.LoginSceneName);
        foreach (string scene in scenes)
        {
            LoadSceneContext begun = null, finished = null;
            ResourceManager.Instance.LoadScene(scene, c => begun = c, c => finished = c);
            Assert.True(Client.RunUntil(() => finished != null, 10), scene + " did not load");
            Assert.Same(begun, finished);
            Assert.True(finished.acr.isDone);
        }
    }

    [Fact]
    public void AMissingBundleReportsItsFailureAndFreesItsLockAndCount()
    {
        Client.Boot();
        ResourceManager resources = ResourceManager.Instance;
        Counting first = new Counting(), waiting = new Counting(), later = new Counting();
        resources.StartCoroutine(resources.LoadAsset("SFX/missing", "missing", first));
        resources.StartCoroutine(resources.LoadAsset("SFX/missing", "missing", waiting));
        Assert.False(resources.IsLoadFinish());
        Assert.True(Client.RunUntil(() => first.Failed == 1 && resources.IsLoadFinish(), 5), "the failed load was not reported");
        Assert.Equal(0, first.Loaded);
        Client.Frames(3);
        resources.StartCoroutine(resources.LoadAsset("SFX/missing", "missing", later));
        Assert.True(Client.RunUntil(() => later.Failed == 1, 5), "the bundle's lock was not freed");
    }

    // A named mount load that is not common is kept with the scene's bundles until they are unloaded, and
    // then loads again.
    [Fact]
    public void ANamedMountBundleIsKeptUntilUnloadedAndThenLoadsAgain()
    {
        Client.Boot();
        ResourceManager resources = ResourceManager.Instance;
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            for (int i = 0; i < 2; i++)
            {
                resources.LoadMountBundle("Model/cart_placeholder", "cart_placeholder");
                Assert.True(Client.RunUntil(() => resources.IsHasAssetbundle("Model/cart_placeholder"), 5), "the bundle was not kept");
                Client.Frames(3);
                resources.UnLoadObjectBundle("Model/cart_placeholder");
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("[Exception]", log.ToString());
    }
}
