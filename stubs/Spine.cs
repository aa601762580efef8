// Stand-in for the Spine runtime for Unity: no skeleton is drawn. A SkeletonAnimation keeps its
// current animation (and the one queued after it) and its skin, for the host's `show`.
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public string animationName;
        public bool loop;
    }

    public class AnimationState
    {
        public TrackEntry current;
        public TrackEntry next;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            current = new TrackEntry { animationName = animationName, loop = loop };
            next = null;
            return current;
        }

        /// <summary>
        /// Queues the animation after the current one.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            next = new TrackEntry { animationName = animationName, loop = loop };
            return next;
        }
    }

    public class Skin
    {
        public string name;
    }

    public class Skeleton
    {
        public Skin skin;

        public void SetSkin(string skinName)
        {
            skin = new Skin { name = skinName };
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public string initialSkinName = "default";

        Spine.Skeleton _skeleton;

        public Spine.AnimationState AnimationState { get; private set; } = new Spine.AnimationState();

        /// <summary>
        /// Starts with the skin named by initialSkinName.
        /// </summary>
        public Spine.Skeleton Skeleton
        {
            get
            {
                if (_skeleton == null)
                {
                    _skeleton = new Spine.Skeleton();
                    _skeleton.SetSkin(initialSkinName);
                }
                return _skeleton;
            }
        }

        public Spine.Skeleton skeleton { get { return Skeleton; } }

        public void ClearState()
        {
            AnimationState = new Spine.AnimationState();
        }
    }
}
