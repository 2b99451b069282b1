// Stand-in for spine-unity's SkeletonGraphic, SkeletonDataAsset and MeshGenerator: a UI skeleton whose animation state runs with simulated time.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class MeshGenerator
    {
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string startingAnimation;

        AnimationState state;

        // Null until the skeleton is initialized from a data asset.
        public AnimationState AnimationState => state;

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite) return;
            state = null;
            if (skeletonDataAsset == null) return;
            state = new AnimationState();
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, false);
        }

        void Update()
        {
            // As on the first rebuild in Unity, a skeleton given its data asset initializes itself.
            if (state == null && skeletonDataAsset != null) Initialize(false);
            if (state != null) state.Update(Time.deltaTime);
        }
    }
}
