// Stand-in for the LeanTween plug-in: tweens of scale, position, rotation about an axis and renderer
// alpha that advance with the frame loop (scaled time), with ease, delay, repeat and completion.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only three ease types exist in this stub, while LeanTween offers many more curves, such as
/// easeInQuad and easeOutBounce.
/// </summary>
public enum LeanTweenType { linear, easeInOutCubic, easeOutExpo }

public class LTDescr
{
    internal int id;
    internal GameObject target;
    internal float time, delay, passed;
    internal int repeat = 1;
    internal bool begun;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action begin;
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setRepeat(int repeat) { this.repeat = repeat; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;

    static LeanTween()
    {
        Engine.TweenPhase += Advance;
        Engine.ResetPhase += tweens.Clear;
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = gameObject.transform.localScale,
            t => gameObject.transform.localScale = Vector3.LerpUnclamped(from, to, t));
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = Vector3.zero;
        return Add(gameObject, time, () => from = gameObject.transform.position,
            t => gameObject.transform.position = Vector3.LerpUnclamped(from, to, t));
    }

    public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time)
    {
        Quaternion from = Quaternion.identity;
        return Add(gameObject, time, () => from = gameObject.transform.localRotation,
            t => gameObject.transform.localRotation = from * Quaternion.AngleAxis(add * t, axis));
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        float from = 0;
        return Add(gameObject, time, () => from = renderer != null ? renderer.material.color.a : 0, t =>
        {
            if (renderer == null) return;
            Color c = renderer.material.color;
            renderer.material.color = new Color(c.r, c.g, c.b, from + (to - from) * t);
        });
    }

    public static void cancel(int uniqueId) { tweens.RemoveAll(d => d.id == uniqueId); }

    static LTDescr Add(GameObject target, float time, Action begin, Action<float> apply)
    {
        LTDescr d = new LTDescr { id = ++lastId, target = target, time = time, begin = begin, apply = apply };
        tweens.Add(d);
        return d;
    }

    static void Advance()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (!tweens.Contains(d)) continue;
            if (!d.target) { tweens.Remove(d); continue; }
            d.passed += Time.deltaTime;
            if (d.passed < d.delay) continue;
            if (!d.begun) { d.begun = true; d.begin(); }
            float t = d.time <= 0 ? 1 : Mathf.Clamp01((d.passed - d.delay) / d.time);
            d.apply(d.Eased(t));
            if (t < 1) continue;
            if (d.repeat < 0 || --d.repeat > 0) { d.passed = d.delay; continue; }
            tweens.Remove(d);
            if (d.onComplete != null) d.onComplete();
        }
    }
}
