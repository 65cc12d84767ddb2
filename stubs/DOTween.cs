// Stand-in for DOTween (DG.Tweening): tweens move their values frame by frame (every ease runs
// linear), with loops (Restart, Yoyo, Incremental), OnComplete after the last loop, Pause, Play,
// Restart, auto-kill and sequences. A hidden MonoBehaviour ticks them; tweens whose target is
// destroyed stop.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack, OutBounce, OutElastic }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom, CubicBezier }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal float elapsed;
        internal int completedLoops;
        internal bool playing = true, autoKill = true, killed, captured;
        internal TweenCallback onComplete;

        internal float fullDuration => duration * Math.Max(loops, 1);

        internal void Tick(float dt)
        {
            if (!playing || killed) return;
            elapsed += dt;
            while (duration > 0f && elapsed >= duration && (loops == -1 || completedLoops + 1 < loops))
            {
                Goto(completedLoops, 1f);
                completedLoops++;
                elapsed -= duration;
            }
            if (duration <= 0f || elapsed >= duration)
            {
                elapsed = duration;
                Goto(completedLoops, 1f);
                playing = false;
                onComplete?.Invoke();
                if (autoKill) killed = true;
                return;
            }
            Goto(completedLoops, elapsed / duration);
        }

        void Goto(int loop, float t)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Set(loopType == LoopType.Incremental ? loop + t : t);
        }

        internal void Rewind()
        {
            elapsed = 0f;
            completedLoops = 0;
            Set(0f);
        }

        /// <summary>Applies the value at u, 0..1 within one loop (beyond 1 for incremental loops).</summary>
        internal abstract void Set(float u);
    }

    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Vector3> endFrom;
        readonly bool blendable;
        Vector3 start, change;
        float lastU;

        internal Tweener(UnityEngine.Object target, float duration, Func<Vector3> getter, Action<Vector3> setter,
            Func<Vector3, Vector3> endFrom, bool blendable = false)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endFrom = endFrom;
            this.blendable = blendable;
        }

        internal override void Set(float u)
        {
            if (!captured)
            {
                captured = true;
                start = getter();
                change = endFrom(start) - start;
            }
            if (blendable) setter(getter() + change * (u - lastU));
            else setter(start + change * u);
            lastU = u;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            items.Add((t, duration));
            duration += t.fullDuration;
            return this;
        }

        internal override void Set(float u)
        {
            captured = true;
            float p = Mathf.Clamp01(u) * duration;
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].at > p && items[i].tween.captured) items[i].tween.Set(0f);
            foreach (var (tween, at) in items)
                if (at <= p) tween.Set(tween.fullDuration <= 0f ? 1f : Mathf.Clamp01((p - at) / tween.fullDuration));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent ticker;

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T t) where T : Tween
        {
            if (ticker == null) ticker = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            tweens.Add(t);
            return t;
        }

        internal static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToList())
            {
                if (!t.killed && !ReferenceEquals(t.target, null) && t.target == null) t.killed = true;
                if (t.killed) tweens.Remove(t);
                else t.Tick(dt);
            }
        }



        internal static void Clear()
        {
            tweens.Clear();
            ticker = null;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (!t.killed && (t.loops == -1 || t.completedLoops < t.loops)) t.playing = true;
            return t;
        }

        public static void Restart(this Tween t)
        {
            if (t.killed) return;
            t.Rewind();
            t.playing = true;
        }

        /// <summary>
        /// The complete argument is ignored here. DOTween's Kill(true) first moves the tween to its
        /// end and fires OnComplete, but here the tween just stops where it is.
        /// </summary>
        public static void Kill(this Tween t, bool complete = false) => t.killed = true;
        public static bool IsPlaying(this Tween t) => t.playing && !t.killed;
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, bool blendable = false) =>
            DOTween.Add(new Tweener(target, duration, get, set, end, blendable));

        /// <summary>
        /// snapping is ignored by every shortcut in this stub. In DOTween, snapping true rounds the
        /// tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make(t, duration, () => t.position, v => t.position = v, s => endValue);

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Make(t, duration, () => t.localPosition, v => t.localPosition = v, s => endValue);


        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false) =>
            Make(t, duration, () => t.localPosition, v => t.localPosition = v, s => new Vector3(s.x, endValue, s.z));


        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false) =>
            Make(t, duration, () => t.position, v => t.position = v, s => s + byValue, true);

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) =>
            Make(t, duration, () => t.localScale, v => t.localScale = v, s => endValue);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            t.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, s => RotateEnd(s, endValue, mode));

        /// <summary>
        /// WorldAxisAdd and LocalAxisAdd fall into the Fast branch of RotateEnd here, so they turn
        /// to endValue as an absolute angle. DOTween instead adds endValue to the current rotation
        /// for those modes.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(t, duration, () => t.eulerAngles, v => t.eulerAngles = v, s => RotateEnd(s, endValue, mode));

        /// <summary>Fast turns the short way; FastBeyond360 goes to the angle as given.</summary>
        static Vector3 RotateEnd(Vector3 s, Vector3 end, RotateMode mode) =>
            mode == RotateMode.FastBeyond360
                ? end
                : new Vector3(s.x + Mathf.DeltaAngle(s.x, end.x), s.y + Mathf.DeltaAngle(s.y, end.y), s.z + Mathf.DeltaAngle(s.z, end.z));

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) =>
            Make(g, duration, () => new Vector3(g.alpha, 0), v => g.alpha = v.x, s => new Vector3(endValue, 0));

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Make(g, duration, () => new Vector3(g.color.a, 0), v => g.color = new Color(g.color.r, g.color.g, g.color.b, v.x), s => new Vector3(endValue, 0));


        /// <summary>Moves the body's object through the points at an even speed along the polyline.</summary>
        public static Tweener DOPath(this Rigidbody body, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // pathType, pathMode, resolution and gizmoColor are ignored, so a CatmullRom path runs
            // as straight segments here, while DOTween curves it through the points.
            Transform t = body.transform;
            float total = 0f;
            for (int i = 1; i < path.Length; i++) total += Vector3.Distance(path[i - 1], path[i]);
            return Make(body, duration, () => new Vector3(0, 0), v => t.position = PointAt(path, total * v.x), s => new Vector3(1, 0));
        }

        static Vector3 PointAt(Vector3[] path, float distance)
        {
            for (int i = 1; i < path.Length; i++)
            {
                float d = Vector3.Distance(path[i - 1], path[i]);
                if (distance <= d && d > 0f) return Vector3.LerpUnclamped(path[i - 1], path[i], distance / d);
                distance -= d;
            }
            return path[path.Length - 1];
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object that ticks every tween once a frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick(Time.deltaTime);
    }
}
