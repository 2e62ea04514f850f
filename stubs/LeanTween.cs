// Stand-in for the LeanTween plug-in: delayed calls and simple move, rotate and fade tweens, ticked on the frame loop in scaled time.
using System;
using UnityEngine;

/// <summary>
/// Each tween is a closure ticked from Engine's list with scaled frame time, and only the linear
/// and two cubic eases exist here, unlike LeanTween's full set.
/// </summary>
public class LTDescr
{
    readonly float duration;
    readonly Action<float> apply;
    readonly Action onComplete;
    readonly Func<bool> alive;
    Func<float, float> ease = t => t;
    float elapsed;
    bool paused;

    internal LTDescr(float duration, Action<float> apply, Action onComplete, Func<bool> alive)
    {
        this.duration = duration;
        this.apply = apply;
        this.onComplete = onComplete;
        this.alive = alive;
    }

    /// <summary>One frame of the tween; true once it has ended.</summary>
    internal bool tick(float deltaTime)
    {
        if (paused) return false;
        if (!alive()) return true;
        elapsed += deltaTime;
        float t = duration <= 0f ? 1f : Math.Min(1f, elapsed / duration);
        apply?.Invoke(ease(t));
        if (t < 1f) return false;
        onComplete?.Invoke();
        return true;
    }

    public LTDescr setEaseInCubic() { ease = t => t * t * t; return this; }
    public LTDescr setEaseOutCubic() { ease = t => (t - 1f) * (t - 1f) * (t - 1f) + 1f; return this; }
    /// <summary>
    /// Pausing freezes the tween for good here, because this LTDescr has no resume, which LeanTween
    /// offers to continue a paused tween.
    /// </summary>
    public LTDescr pause() { paused = true; return this; }
}

public static class LeanTween
{
    static LTDescr add(float time, Action<float> apply, Action onComplete, UnityEngine.Object target)
    {
        var descr = new LTDescr(time, apply, onComplete, () => target == null || target);
        Engine.tweens.Add(descr.tick);
        return descr;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) { return add(delayTime, null, callback, null); }

    public static LTDescr moveX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.position.x;
        return add(time, k => t.position = new Vector3(Mathf.Lerp(from, to, k), t.position.y, t.position.z), null, gameObject);
    }

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        float from = t.position.y;
        return add(time, k => t.position = new Vector3(t.position.x, Mathf.Lerp(from, to, k), t.position.z), null, gameObject);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        Vector3 from = t.localEulerAngles;
        // As LeanTween: each angle turns the short way round (to its closest equivalent).
        Func<float, float, float> closest = (f, a) => f + ((a - f) % 360f + 540f) % 360f - 180f;
        to = new Vector3(closest(from.x, to.x), closest(from.y, to.y), closest(from.z, to.z));
        return add(time, k => t.localEulerAngles = Vector3.Lerp(from, to, k), null, gameObject);
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        float from = canvasGroup.alpha;
        return add(time, k => canvasGroup.alpha = Mathf.Lerp(from, to, k), null, canvasGroup);
    }
}
