// Stand-in for the Spine Unity runtime (namespace Spine.Unity): the skeleton components, the skeleton data asset and the
// SpineAnimation inspector attribute.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public AnimationState AnimationState { get; } = new AnimationState();
    }

    public class SkeletonMecanim : MonoBehaviour
    {
        public MecanimTranslator Translator { get; } = new MecanimTranslator();

        public class MecanimTranslator
        {
            public enum MixMode { AlwaysMix, MixNext, Hard }

            public MixMode[] layerMixModes = new MixMode[0];
        }
    }

    public class SkeletonDataAsset : ScriptableObject
    {
        readonly object gate = new object();
        SkeletonData skeletonData;

        // The atlas would bring the textures, which nothing here draws: there is nothing to prepare.
        public void InitAtlas() { }

        // Builds the skeleton data once and then returns it; safe on a worker thread (touches no engine object).
        public SkeletonData GetSkeletonData(bool quiet)
        {
            lock (gate)
            {
                // Never null here; Spine gives null when the asset has no skeleton file.
                if (skeletonData == null) skeletonData = new SkeletonData();
                return skeletonData;
            }
        }
    }

    public class SpineAnimation : PropertyAttribute
    {
        public SpineAnimation(string startsWith = "", string dataField = "", bool includeInDropdown = true, bool fallbackToTextField = false) { }
    }
}
