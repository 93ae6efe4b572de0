// Views of the world: scenes Load and Game, and the manager prefabs under Prefabs/Manager/ that
// GameManager loads (Config.audiosPath, prefabsPath, spritesPath, materalsPath).
using UnityEngine;
using UnityEngine.UI;

public static class WorldViews
{
    public static void Register()
    {
        Engine.RegisterScene("Load", LoadScene.Build);
        Engine.RegisterScene("Game", GameScene.Build);
        Engine.RegisterPrefab(Config.audiosPath, ManagerViews.AudioManagerPrefab);
        Engine.RegisterPrefab(Config.prefabsPath, ManagerViews.PrefabManagerPrefab);
        Engine.RegisterPrefab(Config.spritesPath, ManagerViews.SpriteManagerPrefab);
        Engine.RegisterPrefab(Config.materalsPath, ManagerViews.MateralManagerPrefab);
    }

    /// <summary>
    /// A root screen-space canvas laid out at 1920x1080.
    /// </summary>
    public static GameObject RootCanvas(string name)
    {
        GameObject go = CanvasViews.UI(null, name);
        go.AddComponent<Canvas>();
        CanvasScaler scaler = go.AddComponent<CanvasScaler>();
        scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        scaler.referenceResolution = new Vector2(Config.width, Config.height);
        scaler.matchWidthOrHeight = 1;
        return go;
    }

    /// <summary>
    /// count children named prefix + i on a circle of radius in the XZ plane, starting on +X.
    /// </summary>
    public static Transform[] Ring(GameObject parent, string prefix, int count, float radius, float y = 0f)
    {
        Transform[] list = new Transform[count];
        for (int i = 0; i < count; i++)
        {
            float angle = i * 2f * Mathf.PI / count;
            GameObject go = Views.Child(parent, prefix + i);
            go.transform.localPosition = new Vector3(radius * Mathf.Cos(angle), y, radius * Mathf.Sin(angle));
            list[i] = go.transform;
        }
        return list;
    }
}
