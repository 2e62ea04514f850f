// Stand-in for the iTween plug-in: ScaleTo (with "oncomplete" sent by name) and AudioTo, ticked on the frame loop in scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
    /// <summary>
    /// Only two ease types exist here, and an unset easeType means linear; iTween has many and
    /// defaults to easeOutExpo.
    /// </summary>
    public enum EaseType { linear, easeInCubic }

    static readonly Dictionary<(GameObject, string), Func<float, bool>> running = new Dictionary<(GameObject, string), Func<float, bool>>();

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        // A trailing odd argument is dropped here, whereas iTween's Hash logs an error and returns
        // null.
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    /// <summary>Runs a tween on target, replacing a running tween of the same kind on it, as iTween does.</summary>
    static void run(GameObject target, string kind, float time, EaseType ease, Action<float> apply, Action onComplete)
    {
        if (running.TryGetValue((target, kind), out Func<float, bool> old)) Engine.tweens.Remove(old);
        float elapsed = 0f;
        Func<float, bool> tick = null;
        tick = deltaTime =>
        {
            if (!target) return true;
            elapsed += deltaTime;
            float t = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
            apply(ease == EaseType.easeInCubic ? t * t * t : t);
            if (t < 1f) return false;
            running.Remove((target, kind));
            onComplete?.Invoke();
            return true;
        };
        running[(target, kind)] = tick;
        Engine.tweens.Add(tick);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform t = target.transform;
        Vector3 from = t.localScale, to = (Vector3)args["scale"];
        string oncomplete = args["oncomplete"] as string;
        run(target, "scale", Convert.ToSingle(args["time"] ?? 1f), args["easeType"] is EaseType e ? e : EaseType.linear,
            k => t.localScale = Vector3.Lerp(from, to, k), oncomplete == null ? null : () => target.SendMessage(oncomplete));
    }

    public static void AudioTo(GameObject target, float volume, float pitch, float time)
    {
        AudioSource source = target.GetComponent<AudioSource>();
        float fromVolume = source.volume, fromPitch = source.pitch;
        run(target, "audio", time, EaseType.linear, k =>
        {
            source.volume = Mathf.Lerp(fromVolume, volume, k);
            source.pitch = Mathf.Lerp(fromPitch, pitch, k);
        }, null);
    }
}
