// Stand-in for iTween: the tween component (ValueTo, ScaleTo, Stop, EaseType) running for real on the frame loop.
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core.Easing;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic, punch,
    }

    string kind;
    Hashtable args;
    float time = 1f, delay, elapsed;
    EaseType easeType = EaseType.easeOutExpo;
    bool started;
    float fromValue, toValue;
    Vector3 fromVector, toVector;

    // Tweens a float from "from" to "to", handing each value to "onupdate" on "onupdatetarget".
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        var args = new Hashtable();
        args["scale"] = scale;
        args["time"] = time;
        Launch(target, "scale", args);
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        // A new scale tween takes over from one already running on the object.
        if (kind == "scale")
        {
            foreach (var old in target.GetComponents<iTween>())
            {
                if (old.kind == kind) old.Dispose();
            }
        }
        var lower = new Hashtable();
        foreach (DictionaryEntry e in args) lower[((string)e.Key).ToLowerInvariant()] = e.Value;
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = lower;
        if (lower.Contains("time")) tween.time = Convert.ToSingle(lower["time"]);
        if (lower.Contains("delay")) tween.delay = Convert.ToSingle(lower["delay"]);
        if (lower.Contains("easetype")) tween.easeType = (EaseType)lower["easetype"];
    }

    void Dispose()
    {
        kind = null;
        Destroy(this);
    }

    void Update()
    {
        if (kind == null) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!started)
        {
            started = true;
            if (kind == "value")
            {
                fromValue = Convert.ToSingle(args["from"]);
                toValue = Convert.ToSingle(args["to"]);
            }
            else
            {
                fromVector = transform.localScale;
                toVector = (Vector3)args["scale"];
            }
        }
        float p = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
        float e = EaseValue(easeType, p);
        if (kind == "value")
        {
            Call("onupdate", fromValue + (toValue - fromValue) * e);
        }
        else
        {
            transform.localScale = fromVector + (toVector - fromVector) * e;
        }
        if (p >= 1f)
        {
            Dispose();
            Call("oncomplete", args["oncompleteparams"]);
        }
    }

    static float EaseValue(EaseType type, float t)
    {
        // Spring and punch run as linear here, whereas in iTween spring overshoots and settles
        // back, and punch has its own shaking curve.
        if (type == EaseType.linear || type == EaseType.spring || type == EaseType.punch) return t;
        // easeOutCubic -> DOTween's OutCubic: the same curve under another name.
        var ease = (Ease)Enum.Parse(typeof(Ease), type.ToString().Substring(4));
        return EaseManager.Evaluate(ease, t);
    }

    // Sends the named message to the "<key>target" object (this one by default).
    void Call(string key, object value)
    {
        var name = args[key] as string;
        if (name == null) return;
        var target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage(name, value, SendMessageOptions.DontRequireReceiver);
    }
}
