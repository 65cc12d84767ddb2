// Stand-in for DragonBones (a skeletal-animation renderer): slots keep their display index, and
// an animation runs on a fixed clock of one second per play.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public class UnityArmatureComponent : MonoBehaviour
    {
        public readonly Armature armature = new Armature();
        public Animation animation => armature.animation;
    }

    public class Armature
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public readonly Animation animation = new Animation();

        public Slot GetSlot(string name)
        {
            // An unknown name creates and keeps a new slot here, while DragonBones returns null
            // for a slot the armature lacks.
            if (!slots.TryGetValue(name, out Slot slot)) slots[name] = slot = new Slot { name = name };
            return slot;
        }
    }

    public class Slot
    {
        public string name;
        public int displayIndex;
    }

    public class AnimationState
    {
        public string name;
    }

    public class Animation
    {
        public const float SecondsPerPlay = 1f;
        float startTime;
        float length = -1f;

        public bool isPlaying => length != -1f && !isCompleted;
        public bool isCompleted => length > 0f && Time.time - startTime >= length - 1e-4f;

        /// <summary>playTimes 0 or less plays forever.</summary>
        public AnimationState Play(string animationName = null, int playTimes = -1)
        {
            startTime = Time.time;
            length = playTimes > 0 ? playTimes * SecondsPerPlay : float.PositiveInfinity;
            return new AnimationState { name = animationName };
        }

        public void Stop(string animationName) => length = -1f;
    }
}
