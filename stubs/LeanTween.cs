// Stand-in for the LeanTween asset (LeanTween, LTDescr, LeanTweenType): tweens over frame time, ticked by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStub;

/// <summary>
/// LeanTween has many more easing types; this stub defines only these ten.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeInQuad,
    easeOutCubic,
    easeOutQuart,
    easeOutQuint,
    easeInExpo,
    easeOutExpo,
    easeInCirc,
    easeInBack,
    easeOutBack,
}

public class LTDescr
{
    static int lastId;
    public readonly int id = ++lastId;
    internal GameObject target;
    internal Func<Vector3> start;
    internal Action<Vector3> apply;
    internal Vector3 from, to;
    internal float time, delay, passed;
    internal LeanTweenType ease;
    internal int loops, legs;
    internal bool started, done;
    Action<float> onUpdate;
    Action onComplete;

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    public LTDescr setEaseInQuad() => setEase(LeanTweenType.easeInQuad);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseOutQuart() => setEase(LeanTweenType.easeOutQuart);
    public LTDescr setEaseOutQuint() => setEase(LeanTweenType.easeOutQuint);
    public LTDescr setEaseInExpo() => setEase(LeanTweenType.easeInExpo);
    public LTDescr setEaseOutExpo() => setEase(LeanTweenType.easeOutExpo);
    public LTDescr setEaseInCirc() => setEase(LeanTweenType.easeInCirc);
    public LTDescr setEaseInBack() => setEase(LeanTweenType.easeInBack);
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);

    public LTDescr setLoopPingPong()
    {
        loops = -1;
        return this;
    }

    public LTDescr setLoopPingPong(int loops)
    {
        this.loops = loops > 0 ? loops : -1;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    internal float Remaining => Math.Max(delay, 0) + time * (Math.Max(loops * 2, 1) - legs) - passed;

    internal void Tick(float dt)
    {
        if (!started)
        {
            delay -= dt;
            if (delay > 0)
                return;
            started = true;
            dt = -delay;
            from = start();
        }
        passed += dt;
        float r = time <= 0 ? 1 : Math.Min(1, passed / time);
        bool back = legs % 2 == 1;
        float e = Ease(ease, back ? 1 - r : r);
        Vector3 value = r < 1 ? Vector3.LerpUnclamped(from, to, e) : back ? from : to;
        apply?.Invoke(value);
        onUpdate?.Invoke(value.x);
        if (r < 1)
            return;
        legs++;
        passed = 0;
        if (loops < 0 || legs < loops * 2)
            return;
        done = true;
        onComplete?.Invoke();
    }

    static float Ease(LeanTweenType ease, float t)
    {
        const float s = 1.70158f;
        float u = 1 - t;
        switch (ease)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutCubic: return 1 - u * u * u;
            case LeanTweenType.easeOutQuart: return 1 - u * u * u * u;
            case LeanTweenType.easeOutQuint: return 1 - u * u * u * u * u;
            case LeanTweenType.easeInExpo: return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
            case LeanTweenType.easeInCirc: return 1 - MathF.Sqrt(1 - t * t);
            case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
            case LeanTweenType.easeOutBack: return 1 + u * u * (-(s + 1) * u + s);
            default: return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.Frame += Update;
        Engine.Resetting += tweens.Clear;
    }

    /// <summary>
    /// Not part of LeanTween: counts the tweens that are finite, not done, and due to end within 10
    /// seconds.
    /// </summary>
    public static int RunningFiniteCount => tweens.FindAll(t => t.loops >= 0 && !t.done && t.Remaining <= 10f).Count;

    static void Update()
    {
        foreach (LTDescr t in tweens.ToArray())
        {
            if (t.done)
                continue;
            if (!(t.target is null) && t.target == null)
            {
                t.done = true;
                continue;
            }
            try
            {
                t.Tick(Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
        tweens.RemoveAll(t => t.done);
    }

    static LTDescr Add(GameObject target, float time, Func<Vector3> start, Vector3 to, Action<Vector3> apply)
    {
        LTDescr d = new LTDescr { target = target, time = time, start = start, to = to, apply = apply };
        tweens.Add(d);
        return d;
    }

    public static void cancel(GameObject target)
    {
        foreach (LTDescr t in tweens)
        {
            if (ReferenceEquals(t.target, target))
                t.done = true;
        }
    }

    public static void cancel(int id)
    {
        foreach (LTDescr t in tweens)
        {
            if (t.id == id)
                t.done = true;
        }
    }

    public static LTDescr value(float from, float to, float time) => value(null, from, to, time);

    public static LTDescr value(GameObject target, float from, float to, float time) =>
        Add(target, time, () => new Vector3(from, 0, 0), new Vector3(to, 0, 0), null);

    public static LTDescr scale(GameObject go, Vector3 to, float time) =>
        Add(go, time, () => go.transform.localScale, to, v => go.transform.localScale = v);

    public static LTDescr scaleX(GameObject go, float to, float time) =>
        Add(go, time, () => new Vector3(go.transform.localScale.x, 0, 0), new Vector3(to, 0, 0), v =>
        {
            Vector3 s = go.transform.localScale;
            go.transform.localScale = new Vector3(v.x, s.y, s.z);
        });

    public static LTDescr move(GameObject go, Vector3 to, float time) =>
        Add(go, time, () => go.transform.position, to, v => go.transform.position = v);

    public static LTDescr move(GameObject go, Vector3[] path, float time) =>
        Add(go, time, () => Vector3.zero, Vector3.one, v => go.transform.position = Bezier(path, v.x));

    public static LTDescr moveLocalX(GameObject go, float to, float time) =>
        Add(go, time, () => new Vector3(go.transform.localPosition.x, 0, 0), new Vector3(to, 0, 0), v =>
        {
            Vector3 p = go.transform.localPosition;
            go.transform.localPosition = new Vector3(v.x, p.y, p.z);
        });

    public static LTDescr moveLocalY(GameObject go, float to, float time) =>
        Add(go, time, () => new Vector3(go.transform.localPosition.y, 0, 0), new Vector3(to, 0, 0), v =>
        {
            Vector3 p = go.transform.localPosition;
            go.transform.localPosition = new Vector3(p.x, v.x, p.z);
        });

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        Vector3 euler = Vector3.zero;
        return Add(go, time, () =>
        {
            euler = go.transform.localEulerAngles;
            return new Vector3(euler.z, 0, 0);
        }, new Vector3(to, 0, 0), v => go.transform.localRotation = Quaternion.Euler(euler.x, euler.y, v.x));
    }

    public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time)
    {
        Quaternion origin = Quaternion.identity;
        return Add(go, time, () =>
        {
            origin = go.transform.rotation;
            return Vector3.zero;
        }, new Vector3(add, 0, 0), v => go.transform.rotation = Quaternion.AngleAxis(v.x, axis) * origin);
    }

    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time)
    {
        Quaternion origin = Quaternion.identity;
        return Add(go, time, () =>
        {
            origin = go.transform.localRotation;
            return Vector3.zero;
        }, new Vector3(add, 0, 0), v => go.transform.localRotation = origin * Quaternion.AngleAxis(v.x, axis));
    }

    static Vector3 Bezier(Vector3[] p, float t)
    {
        int segments = Math.Max(1, p.Length / 4);
        int i = Math.Min(segments - 1, (int)(t * segments));
        float u = t * segments - i, w = 1 - u;
        Vector3 a = p[i * 4], endControl = p[i * 4 + 1], startControl = p[i * 4 + 2], b = p[i * 4 + 3];
        return w * w * w * a + 3 * w * w * u * startControl + 3 * w * u * u * endControl + u * u * u * b;
    }
}
