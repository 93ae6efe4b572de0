// The views: code that builds each scene and each prefab the scripts load, in place of the
// engine's scene and prefab files. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Views
{
    /// <summary>
    /// Names of the prefabs and models that PrefabManager holds, in registration order.
    /// </summary>
    public static List<string> prefabNames = new List<string>();
    public static List<string> modelNames = new List<string>();

    /// <summary>
    /// Hands every scene and prefab builder to the engine; called once by the start.
    /// </summary>
    public static void Register()
    {
        prefabNames.Clear();
        modelNames.Clear();
        Engine.RegisterScene("Splash", SplashScene.Build);
        Engine.RegisterScene("ActivationCode", ActivationCodeScene.Build);
        WorldViews.Register();
        CanvasViews.Register();
        PoolViews.Register();
    }

    /// <summary>
    /// A prefab that PrefabManager holds by name, loaded from "Prefabs/" + name.
    /// </summary>
    public static void Prefab(string name, Func<GameObject> build)
    {
        prefabNames.Add(name);
        Engine.RegisterPrefab("Prefabs/" + name, build);
    }

    /// <summary>
    /// A model that PrefabManager holds by name, loaded from "Models/" + name.
    /// </summary>
    public static void Model(string name, Func<GameObject> build)
    {
        modelNames.Add(name);
        Engine.RegisterPrefab("Models/" + name, build);
    }

    /// <summary>
    /// A new object under parent (or at the root), keeping its local placement.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    public static T Child<T>(GameObject parent, string name) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }
}
