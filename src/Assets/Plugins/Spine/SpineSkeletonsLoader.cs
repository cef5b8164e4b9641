/*
 * Loads a serialized list of Spine skeleton assets once at startup, on an object kept across scene
 * loads. Atlases are initialized on the main thread, then skeleton data is built inside Task.Run,
 * after which a static flag and callback announce completion and the elapsed time is logged.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using System.Threading.Tasks;

public class SpineSkeletonsLoader : MonoBehaviour
{
    [SerializeField] private List<SkeletonDataAsset> allSkeletonAssets = new List<SkeletonDataAsset>();

    public static bool IsAllSkeletonAssetsLoaded = false;
    public static System.Action OnAssetsLoaded;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        IsAllSkeletonAssetsLoaded = false;
        Debug.Log("Skeleton data loading process ---> Started.");
        PerformanceLogger.StartLogger("SkeletonData");
        LoadAllSkeletonData();
    }

    private async void LoadAllSkeletonData()
    {
        foreach (var skeleton in allSkeletonAssets)
        {
            skeleton.InitAtlas();
        }

        //Load spine skeleton data on background thread
        allSkeletonAssets = await Task.Run(() =>
        {
            foreach (var skeleton in allSkeletonAssets)
            {
                skeleton.GetSkeletonData(false);
            }

            return allSkeletonAssets;
        });

        // The flag is set only after the await resumes, so code polling it before then sees false;
        // handlers added to OnAssetsLoaded later are not invoked.
        IsAllSkeletonAssetsLoaded = true;
        OnAssetsLoaded?.Invoke();
        Debug.Log("Skeleton data loading process ---> Completed.");
        PerformanceLogger.EndLogger("SkeletonData");
    }

    private void OnValidate()
    {
    }

}
