// Stand-in for DOTween's update loop: ticks the running tweens once a frame with Time.deltaTime; cleared on EngineLoop.Reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.OnFrame += Update;
            EngineLoop.OnReset += Clear;
        }

        internal static void Add(Tween t) => tweens.Add(t);

        static void Update()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isNested || !t.playing) continue;
                // A tween whose target was destroyed (a sequence: of a nested tween) stops without completing.
                if (t.TargetDestroyed)
                {
                    t.active = false;
                    continue;
                }
                t.Advance(deltaTime * t.timeScale);
            }
            tweens.RemoveAll(t => !t.active || t.isNested);
        }

        static void Clear()
        {
            foreach (Tween t in tweens) t.active = false;
            tweens.Clear();
        }

        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.isNested || !ReferenceEquals(t.target, target)) continue;
                t.DoKill(complete);
                count++;
            }
            return count;
        }

        // As DOTween's safe mode: an exception in a callback is logged and the tween goes on.
        internal static void Invoke(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogError("DOTween: an error inside a tween callback: " + e); }
        }
    }
}
