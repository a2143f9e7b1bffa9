// Stand-in for the Unity inspector: fills a component's empty serialized fields (public or [SerializeField]) with new
// child objects or blank assets named after the field, as a scene file would have them wired.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Creates whatever a component's serialized fields still lack. Fill walks the class chain and
/// hands each null public or [SerializeField] field's type and name to Make. Make builds a child
/// object, a blank 4x4 sprite, a mono clip, or a short list of these; types it does not handle stay
/// null. Scene builders also use Child and Blank directly, and Set writes one field by name.
/// </summary>
public static class Inspector
{
    /// <summary>
    /// Component types that Make creates as a new child holding that component.
    /// </summary>
    static readonly Type[] Parts = { typeof(Text), typeof(Image), typeof(Button), typeof(InputField), typeof(Toggle),
        typeof(Dropdown), typeof(Animator), typeof(SpriteRenderer), typeof(AudioSource) };
    // GameObject fields the scripts show themselves, besides panels and prefabs.
    static readonly HashSet<string> Hidden = new HashSet<string> { "UI", "bubble", "effectBoss", "inforBoss", "objTextChat" };
    /// <summary>
    /// DeclaredOnly keeps each GetFields call to one level of the chain, so Fill's walk sees every
    /// field once.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    public static void Set(Component c, string field, object value)
    {
        // Drops DeclaredOnly, so inherited public and protected fields are found too. An unknown
        // name makes GetField return null, and SetValue then throws.
        c.GetType().GetField(field, Fields & ~BindingFlags.DeclaredOnly).SetValue(c, value);
    }

    // Fills the still-null fields (only the named ones if any are given) with children of `under` (default: c itself).
    public static T Fill<T>(T c, Transform under = null, params string[] only) where T : Component
    {
        under = under ?? c.transform;
        // Walks from the runtime type up to, but not into, MonoBehaviour. The null test ends the
        // walk for components that do not derive from it.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(Fields))
            {
                // Fields that already hold a value are skipped, which lets builders place a panel
                // first and fill around it.
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null
                    && (only.Length == 0 || Array.IndexOf(only, f.Name) >= 0))
                {
                    object value = Make(f.FieldType, f.Name, under);
                    if (value != null)
                    {
                        f.SetValue(c, value);
                    }
                }
            }
        }
        return c;
    }

    static object Make(Type type, string field, Transform under)
    {
        // Child names are the field names with the first letter raised: inputIDUser becomes
        // InputIDUser.
        string name = char.ToUpper(field[0]) + field.Substring(1);
        if (Array.IndexOf(Parts, type) >= 0)
        {
            return Child(name, under).AddComponent(type);
        }
        if (type == typeof(GameObject))
        {
            // GameObjects start hidden if listed in Hidden or if their names start with panel (any
            // case), pf or pref, e.g. prefabItem.
            bool hidden = Hidden.Contains(field) || field.StartsWith("panel", StringComparison.OrdinalIgnoreCase)
                || field.StartsWith("pf") || field.StartsWith("pref");
            return Child(name, under, !hidden);
        }
        if (type == typeof(Transform) || type == typeof(RectTransform))
        {
            return Child(name, under).GetComponent(type);
        }
        if (type == typeof(Sprite))
        {
            return Blank(name);
        }
        if (type == typeof(AudioClip))
        {
            return Clip(name, 0.3f);
        }
        if (type == typeof(Sprite[]) || type == typeof(List<Sprite>))
        {
            List<Sprite> sprites = new List<Sprite>();
            for (int i = 0; i < 4; i++)
            {
                sprites.Add(Blank(name + i));
            }
            return type.IsArray ? sprites.ToArray() : sprites;
        }
        if (type == typeof(List<AudioClip>))
        {
            List<AudioClip> clips = new List<AudioClip>();
            for (int i = 0; i < 4; i++)
            {
                clips.Add(Clip(name + i, field.Contains("Music") ? 30 : 0.3f));
            }
            return clips;
        }
        if (type == typeof(List<AudioSource>))
        {
            List<AudioSource> sources = new List<AudioSource>();
            for (int i = 0; i < 3; i++)
            {
                sources.Add(Child(name + i, under).AddComponent<AudioSource>());
            }
            return sources;
        }
        return null;
    }

    static AudioClip Clip(string name, float seconds)
    {
        // Mono clips at 44100 Hz: 0.3 s gives 13230 samples, and the 30 s music clips give
        // 1323000.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }
}
