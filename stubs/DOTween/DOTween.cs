// Stand-in for DOTween (DG.Tweening), written for this project: transform tweens that play on creation and advance
// with the engine stand-in's frames (Time.deltaTime, DOTween's default OutQuad ease), killed on completion unless told not to.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class ABSSequentiable { }

    public abstract class Tween : ABSSequentiable
    {
        internal bool autoKill = true, playing = true, backwards, killed, complete, started;
        internal float duration, elapsed;
        internal UnityEngine.Object target;

        internal abstract void Startup();
        internal abstract void Apply(float eased);

        internal void Advance(float delta)
        {
            if (!target) { Kill(); return; }
            if (!started) { started = true; Startup(); }
            elapsed = Mathf.Clamp(elapsed + (backwards ? -delta : delta), 0, duration);
            float p = duration > 0 ? elapsed / duration : (backwards ? 0 : 1);
            Apply(p * (2 - p));
            if (backwards ? p > 0 : p < 1) return;
            playing = false;
            // In this stub, reaching the start while playing backwards also sets complete, so
            // WaitForCompletion resumes on a rewind. In DOTween, completion means only the forward
            // end, and a rewind is awaited with WaitForRewind.
            complete = true;
            if (!backwards && autoKill) Kill();
        }

        internal void Play(bool toStart)
        {
            if (killed) return;
            backwards = toStart;
            if (toStart ? elapsed <= 0 && started : elapsed >= duration && started) return;
            playing = true;
            complete = false;
        }

        internal void Kill() { killed = true; playing = false; Tweens.running.Remove(this); }
    }

    public abstract class Tweener : Tween { }

    sealed class Vector3Tweener : Tweener
    {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly Func<Vector3, Vector3> end;
        Vector3 from, to;

        public Vector3Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration;
            Tweens.Add(this);
        }
        internal override void Startup() { from = get(); to = end(from); }
        internal override void Apply(float eased) { set(from + (to - from) * eased); }
    }

    static class Tweens
    {
        internal static readonly List<Tween> running = new List<Tween>();

        static Tweens()
        {
            Host.Updated += () => { foreach (Tween t in running.ToArray()) if (t.playing && !t.killed) t.Advance(Time.deltaTime); };
            Host.Resets.Add(running.Clear);
        }
        internal static void Add(Tween t) { running.Add(t); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new Vector3Tweener(target, () => target.localPosition,
                v => { Vector3 p = target.localPosition; p.y = snapping ? Mathf.Round(v.y) : v.y; target.localPosition = p; },
                from => new Vector3(from.x, endValue, from.z), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new Vector3Tweener(target, () => target.localScale, v => target.localScale = v,
                from => Vector3.one * endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
        public static void PlayForward(this Tween t) { t.Play(false); }
        public static void PlayBackwards(this Tween t) { t.Play(true); }
        public static bool IsPlaying(this Tween t) { return t.playing && !t.killed; }

        /// <summary>Resumes a coroutine once the tween reaches the end it plays toward, or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) { return new WaitCondition { ready = () => t.killed || t.complete }; }
    }
}
