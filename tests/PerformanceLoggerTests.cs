using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Spine.Unity;
using UnityEngine;
using Xunit;

public class PerformanceLoggerTests : SceneTest
{
    [Fact]
    public void SkeletonLoadingLogsItsTimeOnce()
    {
        int timings = 0, loaded = 0;
        Application.LogCallback watch = (text, stack, type) =>
        {
            if (text.StartsWith("[PerformanceLogger] (SkeletonData) load time: ")) Interlocked.Increment(ref timings);
        };
        Application.logMessageReceived += watch;
        SpineSkeletonsLoader.OnAssetsLoaded = () => loaded++;
        SpineSkeletonsLoader loader = new GameObject("Skeletons").AddComponent<SpineSkeletonsLoader>();
        typeof(SpineSkeletonsLoader).GetField("allSkeletonAssets", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader,
            new List<SkeletonDataAsset> { ScriptableObject.CreateInstance<SkeletonDataAsset>(), ScriptableObject.CreateInstance<SkeletonDataAsset>() });

        Assert.True(EngineHost.RunUntil(() => { Thread.Sleep(1); return timings > 0; }, 3000));
        EngineHost.Step(10);
        Application.logMessageReceived -= watch;
        SpineSkeletonsLoader.OnAssetsLoaded = null;
        Assert.True(SpineSkeletonsLoader.IsAllSkeletonAssetsLoaded);
        Assert.Equal(1, loaded);
        Assert.Equal(1, timings);
    }
}
