// Stand-in of LeanTween: the tweens the game's scripts call. Each moves its value from where it is to the
// target over its time, advanced frame by frame by the engine stand-in (Runtime.Step).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LTDescr
{
    internal GameObject owner;
    internal float time, elapsed;
    internal Action<float> apply;
    internal Action done;
    internal int pingPongs;
    Func<float, float> ease = t => t;

    public LTDescr setEaseOutBounce()
    {
        ease = t => t < 1 / 2.75f ? 7.5625f * t * t
            : t < 2 / 2.75f ? 7.5625f * (t -= 1.5f / 2.75f) * t + .75f
            : t < 2.5f / 2.75f ? 7.5625f * (t -= 2.25f / 2.75f) * t + .9375f
            : 7.5625f * (t -= 2.625f / 2.75f) * t + .984375f;
        return this;
    }

    /// <summary>There and back n times.</summary>
    public LTDescr setLoopPingPong(int n)
    {
        pingPongs = n;
        return this;
    }

    /// <summary>Returns true when the tween is over.</summary>
    internal bool Advance(float dt)
    {
        var total = pingPongs > 0 ? time * 2 * pingPongs : time;
        elapsed = Math.Min(elapsed + dt, total);
        var p = elapsed / time;
        if (pingPongs > 0) p = 1 - Math.Abs(p % 2 - 1);
        apply?.Invoke(ease(p));
        if (elapsed < total) return false;
        done?.Invoke();
        return true;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new();

    static LTDescr Add(GameObject owner, float time, Action<float> apply)
    {
        var d = new LTDescr { owner = owner, time = time, apply = apply };
        tweens.Add(d);
        return d;
    }

    static float Lerp(float from, float to, float t) => from + (to - from) * t;

    public static LTDescr scale(GameObject g, Vector3 to, float time)
    {
        var from = g.transform.localScale;
        return Add(g, time, t => g.transform.localScale = from + (to - from) * t);
    }

    /// <summary>The SpriteRenderer's colour.</summary>
    public static LTDescr color(GameObject g, Color to, float time)
    {
        var r = g.GetComponent<SpriteRenderer>();
        var from = r.color;
        return Add(g, time, t => r.color = Color.Lerp(from, to, t));
    }

    public static LTDescr alphaCanvas(CanvasGroup c, float to, float time)
    {
        var from = c.alpha;
        return Add(c.gameObject, time, t => c.alpha = Lerp(from, to, t));
    }

    public static LTDescr alphaText(RectTransform rt, float to, float time)
    {
        var text = rt.GetComponent<Text>();
        var from = text.color.a;
        return Add(rt.gameObject, time, t => text.color.a = Lerp(from, to, t));
    }

    public static LTDescr delayedCall(GameObject g, float delay, Action call)
    {
        var d = Add(g, delay, null);
        d.done = call;
        return d;
    }

    /// <summary>Drops the object's tweens unfinished, delayed calls included.</summary>
    public static void cancel(GameObject g) => tweens.RemoveAll(d => d.owner == g);
    public static void cancel(RectTransform rt) => cancel(rt.gameObject);

    internal static void Advance(float dt)
    {
        foreach (var d in tweens.ToList())
            if (tweens.Contains(d) && (!d.owner || d.Advance(dt))) tweens.Remove(d);
    }
}
