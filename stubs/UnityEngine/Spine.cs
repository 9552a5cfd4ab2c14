// Stand-in for the skeletal animation package: the animation state records the animations set
// and queued on each track; nothing is animated.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex;
        public string Animation;
    }

    public class AnimationState
    {
        public readonly List<TrackEntry> Queue = new List<TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Queue.RemoveAll(e => e.TrackIndex == trackIndex);
            return AddAnimation(trackIndex, animationName, loop, 0);
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry { TrackIndex = trackIndex, Animation = animationName };
            Queue.Add(entry);
            return entry;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool initialFlipX;
        [System.NonSerialized] AnimationState state;

        public AnimationState AnimationState
        {
            get { return state ?? (state = new AnimationState()); }
        }

        /// <summary>
        /// Builds the skeleton from its data asset; overwrite starts a new animation state.
        /// </summary>
        public void Initialize(bool overwrite)
        {
            if (overwrite || state == null) state = new AnimationState();
        }
    }
}
