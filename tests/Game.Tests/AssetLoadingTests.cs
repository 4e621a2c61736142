using Xunit;

// N7: scene bundles and asset bundles loaded by ResourceManager's coroutines.
public class AssetLoadingTests
{
    class Counting : LoadFinishedProcessor
    {
        public int Loaded;
        public int Failed;
        public override void OnLoadAssetFinished(UnityEngine.Object obj) { Loaded++; }
        public override void OnLoadAssetFinishedFailed(UnityEngine.Object obj) { Failed++; }
    }

    [Fact]
    public void TheMapsSceneBundleLoadsAndAMissingSceneNeverFinishes()
    {
        Client.Boot();
        LoadSceneContext begun = null, finished = null;
        ResourceManager.Instance.LoadScene("map01", c => begun = c, c => finished = c);
        Assert.True(Client.RunUntil(() => finished != null, 10), "map01 did not load");
        Assert.Same(begun, finished);
        Assert.True(finished.acr.isDone);
        Assert.Null(finished.www);

        begun = finished = null;
        ResourceManager.Instance.LoadScene("no_such_map", c => begun = c, c => finished = c);
        Client.Frames(10);
        Assert.NotNull(begun);
        Assert.NotNull(begun.www.error);
        Assert.Null(finished);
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
}
