// The scene files' part: one generic builder makes a scene's objects from the catalogue (Scenes.cs) and gives
// every field the catalogue leaves unset what a scene file would hold.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

public class SceneBuilder
{
    static readonly Assembly game = typeof(GameCore).Assembly;
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    readonly List<GameObject> made = new List<GameObject>();
    readonly GameObject root;

    SceneBuilder(GameObject root) { this.root = root; }

    // Builds a scene (called by the engine stand-in between its BeginLoad and EndLoad).
    public static void Build(string scene)
    {
        Action<SceneBuilder> content;
        if (!Scenes.All.TryGetValue(scene, out content)) { Debug.LogError("no scene named " + scene); return; }
        SceneBuilder b = new SceneBuilder(null);
        content(b);
        Scenes.Pieces(b, scene);
        b.Fill();
    }

    // A prefab: built once as an asset, outside every scene, for Instantiate to copy.
    public static GameObject Prefab(string name, Action<SceneBuilder> content)
    {
        GameObject prefab;
        if (prefabs.TryGetValue(name, out prefab)) return prefab;
        // A prefab made while another is (an item named by the core) leaves the outer one an asset.
        bool outer = EngineHost.AssetMode;
        EngineHost.AssetMode = true;
        try
        {
            prefab = new GameObject(name);
            SceneBuilder b = new SceneBuilder(prefab);
            b.made.Add(prefab);
            content(b);
            b.Fill();
        }
        finally { EngineHost.AssetMode = outer; }
        return prefabs[name] = prefab;
    }

    public GameObject Root { get { return root; } }

    public GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = made.FirstOrDefault(g => g.name == name);
        if (go != null) return go;
        go = new GameObject(name);
        go.transform.SetParent(parent ?? (root == null ? null : root.transform), false);
        go.transform.localPosition = new Vector3(x, y, 0);
        made.Add(go);
        return go;
    }

    public T Add<T>(string name, Action<T> set = null) where T : Component
    {
        GameObject go = Obj(name);
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    // The scene's (or prefab's) one instance of a game script, made when there is none.
    public T Get<T>() where T : Component { return (T)Get(typeof(T)); }
    public Component Get(Type type)
    {
        foreach (GameObject go in made.ToList())
        {
            Component c = go.GetComponent(type);
            if (c != null) return c;
        }
        return Obj(type.Name).AddComponent(type);
    }

    // What a scene file holds for every field the catalogue left unset.
    void Fill()
    {
        placed = new HashSet<Component>(made.SelectMany(g => g.GetComponents<Component>()));
        HashSet<Component> done = new HashSet<Component>();
        for (bool more = true; more;)
        {
            more = false;
            foreach (Component c in made.ToList().SelectMany(g => g.GetComponents<Component>()))
            {
                if (!done.Add(c) || c.GetType().Assembly != game) continue;
                more = true;
                Scenes.Prepare(this, c);
                foreach (FieldInfo f in Serialized(c.GetType())) FillField(c, f, c.GetType().Name, c, c.name);
            }
        }
    }

    // The fields a scene file sets; [HideInInspector] ones are left to the code.
    static IEnumerable<FieldInfo> Serialized(Type type)
    {
        for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<HideInInspector>() == null) yield return f;
    }

    // A field the scene file leaves empty (None), which the filler passes by.
    readonly HashSet<(object, string)> none = new HashSet<(object, string)>();
    public void None(object owner, string field) { none.Add((owner, field)); }

    void FillField(object owner, FieldInfo f, string ownerName, Component holder, string path)
    {
        object value = f.GetValue(owner);
        if (value == null || (value is Object && (Object)value == null))
        {
            if (none.Contains((owner, f.Name))) return;
            value = Make(f.FieldType, f.Name, holder, path + "." + f.Name);
            if (value == null) return;
            f.SetValue(owner, value);
        }
        FillInner(value, ownerName + "." + f.Name, holder, path + "." + f.Name);
    }

    // Savables get an id; the fields of [Serializable] classes, alone or in lists, are filled the same way.
    void FillInner(object value, string name, Component holder, string path)
    {
        Savable s = value as Savable;
        if (s != null && string.IsNullOrEmpty(s.id)) s.id = name;
        if (value is IList && !(value is Array && value.GetType().GetElementType().IsValueType))
        {
            int i = 0;
            foreach (object e in (IList)value) if (e != null) { FillInner(e, name + "." + i, holder, path + "." + i); i++; }
            return;
        }
        Type type = value.GetType();
        if (value is Object || value is string || type.IsValueType || value is UnityEventBase || type.GetCustomAttribute<SerializableAttribute>() == null) return;
        foreach (FieldInfo inner in Serialized(type)) FillField(value, inner, name, holder, path);
    }

    object Make(Type type, string name, Component owner, string path)
    {
        if (type == typeof(string)) return "";
        if (type == typeof(GameObject)) return Obj(name, owner == null ? null : owner.transform);
        if (typeof(Component).IsAssignableFrom(type))
        {
            Component found = Find(type, name, owner);
            if (found != null) return found;
            Type concrete = type == typeof(Transform) ? null : type.IsAbstract ? Concrete(type) : type;
            GameObject go = Obj(path, owner == null ? null : owner.transform);
            madeFor[go] = owner;
            if (concrete == null) return go.transform;
            Component c = go.GetComponent(concrete) ?? go.AddComponent(concrete);
            AudioSource audio = c as AudioSource;
            if (audio != null) { audio.playOnAwake = false; audio.clip = (AudioClip)Make(typeof(AudioClip), name, null, name); }
            SpriteRenderer sprite = c as SpriteRenderer;
            if (sprite != null) sprite.sprite = (Sprite)Make(typeof(Sprite), name, null, name);
            return c;
        }
        if (typeof(Object).IsAssignableFrom(type))
        {
            if (type.IsAbstract) return null;
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        if (type.IsArray) return type.GetArrayRank() == 1 ? Array.CreateInstance(type.GetElementType(), 0) : null;
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType) return Activator.CreateInstance(type);
        if (type.GetCustomAttribute<SerializableAttribute>() != null && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(type);
        if (typeof(UnityEventBase).IsAssignableFrom(type) && !type.IsAbstract) return Activator.CreateInstance(type);
        return null;
    }

    // The components the catalogue placed; the objects the filler made for a field, with the field's owner.
    HashSet<Component> placed;
    readonly Dictionary<GameObject, Component> madeFor = new Dictionary<GameObject, Component>();

    // As a scene file would be read: the object named like the field; else the scene's one instance of the type
    // (of an engine type, one the catalogue placed; of a game script, any but one made for another field of the
    // same owner); else none, and the field gets an object of its own.
    Component Find(Type type, string name, Component owner)
    {
        Func<GameObject, Component> part = g => type == typeof(Transform) ? g.transform : g.GetComponent(type);
        string key = name.Replace(" ", "");
        GameObject named = made.FirstOrDefault(g => string.Equals(g.name.Replace(" ", ""), key, StringComparison.OrdinalIgnoreCase) && part(g) != null);
        if (named != null) return part(named);
        if (type == typeof(Transform)) return null;
        List<Component> all = made.Where(g => !madeFor.ContainsKey(g) || madeFor[g] != owner).Select(part)
            .Where(c => c != null && (type.Assembly == game || placed.Contains(c))).Distinct().ToList();
        return all.Count == 1 ? all[0] : null;
    }

    static Type Concrete(Type type)
    {
        if (type == typeof(Collider2D)) return typeof(BoxCollider2D);
        if (type == typeof(Renderer)) return typeof(SpriteRenderer);
        return typeof(Object).Assembly.GetTypes().Concat(game.GetTypes())
            .FirstOrDefault(t => type.IsAssignableFrom(t) && !t.IsAbstract);
    }
}
