using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// Turns typed commands into what a player's touches, buttons and movement would cause.
/// </summary>
public static class Commands
{
    /// <summary>
    /// Every frame the commands drive lasts 1/60 s, so wait 0.5 runs 30 frames.
    /// </summary>
    const float Step = 1 / 60f;
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Run(string line)
    {
        // Words are split on spaces and tabs, so no argument can hold a space.
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # do nothing.
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // A missing argument, a failed parse or a name Find cannot match throws, and the catch
        // below logs it so the next line still runs.
        try
        {
            switch (w[0])
            {
                // load, key and tap each end with one frame; pref and slide advance no frame.
                case "load": Host.Load(w[1]); Host.Frame(Step); break;
                case "pref": Pref(w[1], w.Length > 2 ? w[2] : null); break;
                case "wait": Wait(float.Parse(w[1], Invariant)); break;
                case "click": Click(Find(w[1]), w[2], w.Length > 3 ? w[3] : null); break;
                case "slide": Find(w[1]).GetComponent<Slider>().value = float.Parse(w[2], Invariant); break;
                case "key": Host.Hold(Enum.Parse<KeyCode>(w[1])); Host.Frame(Step); break;
                case "tap": Host.Touch(Find(w[1])); Host.Frame(Step); break;
                case "walk": Walk(Find(w[1]), Find(w[2])); break;
                case "show": Show(w.Length > 1 ? Find(w[1]) : null); break;
                default: Host.Log("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e)
        {
            Host.Log("cannot run '" + line.Trim() + "': " + e.Message);
        }
    }

    /// <summary>An object of the scene by name, an active one first.</summary>
    public static GameObject Find(string name) =>
        Host.Objects.Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault()
        ?? throw new ArgumentException("no object named " + name);

    public static void Wait(float seconds)
    {
        // Rounded to whole frames: wait 0.1 gives 6 frames, and anything under 1/120 s gives none.
        for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
            Host.Frame(Step);
    }

    static void Pref(string key, string value)
    {
        // Both branches become float: a nonzero int prints as itself, otherwise the float does, so
        // an unset key or an int 0 prints 0.
        if (value == null)
            Host.Log(key + " = " + (PlayerPrefs.GetInt(key) != 0 ? PlayerPrefs.GetInt(key) : PlayerPrefs.GetFloat(key)).ToString(Invariant));
        else if (int.TryParse(value, NumberStyles.Integer, Invariant, out int whole))
            PlayerPrefs.SetInt(key, whole);
        else
            PlayerPrefs.SetFloat(key, float.Parse(value, Invariant));
    }

    /// <summary>A UI button wired to a public method of a behaviour on the object.</summary>
    static void Click(GameObject target, string method, string argument)
    {
        if (!target.activeInHierarchy)
        {
            Host.Log(target.name + " is inactive and takes no click");
            return;
        }
        // Only the first behaviour, in component order, with a matching public method is called.
        foreach (var behaviour in Host.Components(target).OfType<MonoBehaviour>())
        {
            MethodInfo m = behaviour.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (m == null) continue;
            ParameterInfo[] p = m.GetParameters();
            try
            {
                // A missing argument becomes "", which converts for a string parameter but throws
                // for a number. Only the first parameter gets a value, so a method with more
                // parameters throws. Neither throw is raised inside the method, so both reach the
                // catch in Run, not the one below.
                m.Invoke(behaviour, p.Length == 0 ? null : new[] { Convert.ChangeType(argument ?? "", p[0].ParameterType, Invariant) });
            }
            catch (TargetInvocationException e)
            {
                Host.Log("error in " + behaviour.GetType().Name + "." + method + ": " + e.InnerException);
            }
            // This also returns after a logged error, so no later behaviour is tried.
            return;
        }
        Host.Log("no public method " + method + " on " + target.name);
    }

    /// <summary>The mover takes the target's position and comes into contact with it, in one frame.</summary>
    static void Walk(GameObject mover, GameObject target)
    {
        // The move comes before the contact and the frame, so the contact happens at the target's
        // position.
        mover.transform.position = target.transform.position;
        Host.Contact(mover, target);
        Host.Frame(Step);
    }

    static void Show(GameObject target)
    {
        if (target == null)
        {
            foreach (var g in Host.Objects)
                Host.Log(Path(g) + (g.activeInHierarchy ? "" : " (inactive)"));
            return;
        }
        // "inactive parent" means the object itself is set active but an ancestor is not.
        Host.Log(Path(target) + ": " + (target.activeInHierarchy ? "active" : target.activeSelf ? "inactive parent" : "inactive")
            + ", position " + target.transform.position + (target.tag != "Untagged" ? ", tag " + target.tag : ""));
        foreach (var c in Host.Components(target).Where(c => !(c is Transform)))
            Host.Log("  " + c.GetType().Name + (c is Behaviour b ? (b.enabled ? " (enabled)" : " (disabled)") : "") + Describe(c));
    }

    /// <summary>
    /// Root first, e.g. Canvas/quality/volumeSlider.
    /// </summary>
    static string Path(GameObject g) => g.transform.parent == null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    static string Describe(Component c)
    {
        switch (c)
        {
            case Text t: return ": text \"" + t.text + "\", color " + t.color;
            case Image i: return ": fill " + i.fillAmount.ToString(Invariant) + ", color " + i.color;
            case Button b: return ": interactable " + b.interactable;
            case Slider s: return ": value " + s.value.ToString(Invariant);
            case Animator a:
                return ": state " + (a.state ?? "none") + string.Concat(a.goals.Select(g =>
                    ", " + g.Key + " at " + g.Value.position + " weight " + g.Value.weight.ToString(Invariant)));
            case Animation a: return ": clip " + (a.clip ?? "none");
            case AudioSource a: return ": volume " + a.volume.ToString(Invariant);
            case Rigidbody r: return ": constraints " + r.constraints + ", kinematic " + r.isKinematic;
            case Collider k: return ": " + (k.enabled ? "enabled" : "disabled") + (k.isTrigger ? ", trigger" : "");
            case Renderer r: return ": " + (r.enabled ? "enabled" : "disabled") + ", color " + r.material.color;
            default: return "";
        }
    }
}
