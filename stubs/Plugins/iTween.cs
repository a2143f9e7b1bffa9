// Stand-in for the iTween tweening plugin: each call adds an iTween component to the target that
// interpolates position, scale or color over frame time (after an optional delay), then removes itself.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutQuad, easeOutBack, easeOutExpo }

    /// <summary>
    /// No looptype key is read and only none exists, so every tween plays once; iTween also offers
    /// loop and pingPong.
    /// </summary>
    public enum LoopType { none }

    float time, delay, elapsed;
    EaseType ease;
    Func<Action<float>> begin;
    Action<float> apply;
    Action onUpdate;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            h[args[i]] = args[i + 1];
        }
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Move(target, args, false);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Move(target, args, true);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Transform tr = target.transform;
        Launch(target, args, () =>
        {
            Vector3 from = tr.localScale, to = args["scale"] is Vector3 s ? s : Axes(args, from);
            return k => tr.localScale = Lerp(from, to, k);
        });
    }

    // The target jumps to the given scale at once and grows back to its current scale.
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Transform tr = target.transform;
        Vector3 to = tr.localScale;
        bool axes = args.ContainsKey("x") || args.ContainsKey("y") || args.ContainsKey("z");
        Vector3 from = args["scale"] is Vector3 s ? s : Axes(args, axes ? to : Vector3.zero);
        tr.localScale = from;
        Launch(target, args, () => k => tr.localScale = Lerp(from, to, k));
    }

    // Adds a decaying oscillation of the given amount to localScale; it ends on the original scale.
    public static void PunchScale(GameObject target, Hashtable args)
    {
        Transform tr = target.transform;
        Launch(target, args, () =>
        {
            Vector3 from = tr.localScale, amount = Axes(args, Vector3.zero);
            return k => tr.localScale = k >= 1 ? from : from + amount * (MathF.Sin(k * MathF.PI * 6) * (1 - k));
        }, EaseType.linear);
    }

    // Tints the SpriteRenderer and/or UI Graphic of the target; channels not given keep their value.
    public static void ColorTo(GameObject target, Hashtable args)
    {
        var sprite = target.GetComponent<SpriteRenderer>();
        var graphic = target.GetComponent<Graphic>();
        Launch(target, args, () =>
        {
            Color from = sprite != null ? sprite.color : graphic != null ? graphic.color : Color.white;
            var to = new Color(F(args, "r", from.r), F(args, "g", from.g), F(args, "b", from.b), F(args, "a", from.a));
            return k =>
            {
                Color c = k == 1 ? to : from + (to - from) * k;
                if (sprite != null)
                {
                    sprite.color = c;
                }
                if (graphic != null)
                {
                    graphic.color = c;
                }
            };
        });
    }

    static void Move(GameObject target, Hashtable args, bool by)
    {
        Transform tr = target.transform;
        bool local = args["islocal"] is bool b && b;
        Launch(target, args, () =>
        {
            Vector3 from = local ? tr.localPosition : tr.position;
            Vector3 to = by ? from + Axes(args, Vector3.zero) : args["position"] is Vector3 p ? p : Axes(args, from);
            return k =>
            {
                if (local)
                {
                    tr.localPosition = Lerp(from, to, k);
                }
                else
                {
                    tr.position = Lerp(from, to, k);
                }
            };
        });
    }

    // The start values are read when the delay is over, so chained tweens start where the previous ended.
    static void Launch(GameObject target, Hashtable args, Func<Action<float>> begin, EaseType ease = EaseType.easeOutExpo)
    {
        var tween = target.AddComponent<iTween>();
        tween.time = F(args, "time", 1);
        tween.delay = F(args, "delay", 0);
        // Only four ease names exist here, so any other iTween easetype string makes Enum.Parse
        // throw, where iTween accepts it.
        tween.ease = args["easetype"] is string s ? Enum.Parse<EaseType>(s, true) : args["easetype"] is EaseType e ? e : ease;
        tween.begin = begin;
        // Only onupdate is honoured, by calling a parameterless method of that name on each of the
        // target's components. Keys such as oncomplete, which iTween calls back, are ignored.
        if (args["onupdate"] is string name)
        {
            foreach (var mb in target.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                if (m != null)
                {
                    tween.onUpdate += () => m.Invoke(mb, null);
                }
            }
        }
    }

    void Update()
    {
        // A copy made by Instantiate has no tween state: it removes itself.
        if (begin == null)
        {
            Destroy(this);
            return;
        }
        float dt = Time.deltaTime;
        if (delay > 0)
        {
            delay -= dt;
            if (delay > 0)
            {
                return;
            }
            dt = -delay;
        }
        apply ??= begin();
        elapsed += dt;
        float p = time > 0 ? Math.Min(elapsed / time, 1) : 1;
        apply(Ease(ease, p));
        onUpdate?.Invoke();
        if (p >= 1)
        {
            Destroy(this);
        }
    }

    static float Ease(EaseType e, float t) => t >= 1 ? 1 : e switch
    {
        EaseType.easeOutQuad => t * (2 - t),
        EaseType.easeOutBack => 1 + (t - 1) * (t - 1) * (2.70158f * (t - 1) + 1.70158f),
        EaseType.easeOutExpo => 1 - MathF.Pow(2, -10 * t),
        _ => t
    };

    static Vector3 Lerp(Vector3 a, Vector3 b, float k) => k == 1 ? b : a + (b - a) * k;

    static float F(Hashtable args, string key, float fallback) => args[key] is object v ? Convert.ToSingle(v) : fallback;

    static Vector3 Axes(Hashtable args, Vector3 v) => new Vector3(F(args, "x", v.x), F(args, "y", v.y), F(args, "z", v.z));
}
