// Small working replacement for the iTween tweening asset, written from the game's calls: Hash,
// ScaleTo and FadeTo. A tween is a component on the target that the engine updates each frame.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    bool fade, pingPong;
    float duration, elapsed, fromAlpha, toAlpha;
    Vector3 fromScale, toScale;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Tweens localScale toward the given "x", "y", "z" (axes not given stay) over "time"
    /// seconds, back and forth for "LoopType" "pingPong".</summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Vector3 from = target.transform.localScale;
        iTween tween = Launch(target, args, false);
        tween.fromScale = from;
        tween.toScale = new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
    }

    /// <summary>Tweens the alpha of the object's Text or Image colour to "alpha" over "time".</summary>
    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, true);
        tween.fromAlpha = target.GetComponent<Graphic>().color.a;
        tween.toAlpha = Get(args, "alpha", 0);
    }

    /// <summary>A new tween of a kind replaces the one running on the target.</summary>
    static iTween Launch(GameObject target, Hashtable args, bool fade)
    {
        foreach (var old in target.components.OfType<iTween>().Where(t => t.fade == fade).ToList())
        {
            old.enabled = false;
            Destroy(old);
        }
        iTween tween = target.AddComponent<iTween>();
        tween.fade = fade;
        tween.duration = Get(args, "time", 1);
        tween.pingPong = "pingPong".Equals(args["LoopType"]);
        return tween;
    }

    static float Get(Hashtable args, string key, float fallback) =>
        args.ContainsKey(key) ? Convert.ToSingle(args[key], CultureInfo.InvariantCulture) : fallback;

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration <= 0 ? 1 : elapsed / duration;
        t = pingPong ? Mathf.PingPong(t, 1) : Math.Min(t, 1);
        if (fade)
        {
            Graphic graphic = GetComponent<Graphic>();
            Color c = graphic.color;
            c.a = fromAlpha + (toAlpha - fromAlpha) * t;
            graphic.color = c;
        }
        else
        {
            transform.localScale = Vector3.Lerp(fromScale, toScale, t);
        }
        if (!pingPong && elapsed >= duration)
            Destroy(this);
    }
}
