// The scenes the player knows, each built in code from what the scripts look up by name or take in fields.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

    public static IEnumerable<string> Names => builders.Keys;

    // Each part of the player adds its scenes in a file of its own.
    static partial void AddStageScenes();
    static partial void AddMainScene();
    static partial void AddScriptedStages();
    static partial void AddMidnightScenes();
    static partial void AddSmallParts();

    static Scenes()
    {
        AddStageScenes();
        AddMainScene();
        AddScriptedStages();
        AddMidnightScenes();
        AddSmallParts();
    }

    public static void Build(string name)
    {
        if (!builders.TryGetValue(name, out Action build)) throw new ArgumentException("the player has no scene named " + name);
        build();
    }

    // ---- a small kit for building scenes ----
    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }
    public static GameObject Ui(string name, Transform parent = null, params Type[] components) =>
        Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());
    public static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();
}
