// Views of the buildings: the pooled plot OBBuild (FactoryManager, pool "OBBuildPool"), the
// building of each SysConfig build prefabName, which Build.OnUpdateModel pools by name and puts
// on the plot, and the same names as display models (Models/, PrefabManager.GetModel) for the
// achievement cells and tips. Art is a blank placeholder.
using UnityEngine;

public static class BuildViews
{
    /// <summary>
    /// SysConfig build ids: era * 100 + type, types 1 to 4 in era 1 and 1 to 7 later, and the
    /// era-5 high buildings 1003 to 1007.
    /// </summary>
    static readonly int[] ids =
    {
        101, 102, 103, 104,
        201, 202, 203, 204, 205, 206, 207,
        301, 302, 303, 304, 305, 306, 307,
        401, 402, 403, 404, 405, 406, 407,
        501, 502, 503, 504, 505, 506, 507,
        1003, 1004, 1005, 1006, 1007
    };

    public static void Register()
    {
        Views.Prefab(PrefabName.OBBuild.ToString(), PlotPrefab);
        foreach (int id in ids)
        {
            string name = "建筑_" + id;
            Views.Prefab(name, () => BuildingPrefab(name));
        }
        foreach (int id in ids)
        {
            string name = "建筑_" + id;
            Views.Model(name, () => DisplayModel(name));
        }
    }

    /// <summary>
    /// The plot: Build with the layer its seed plants grow on (WaterManager finds the Build as
    /// the layer's parent) and the under-construction mark it shows while builds are running.
    /// Build adds its Highlighter itself.
    /// </summary>
    static GameObject PlotPrefab()
    {
        GameObject root = new GameObject(PrefabName.OBBuild.ToString());
        Build build = root.AddComponent<Build>();
        build.plantLayer = Views.Child(root, "PlantLayer").transform;
        build.buildingGo = Views.Child(root, "Building");
        build.buildingGo.SetActive(false);
        return root;
    }

    /// <summary>
    /// A building: BuildModel with the Animator ("Take 001" at the game clock's 2 s phase) and the
    /// mesh whose material shows the build progress, and the tap target (BuildBox, BuildEvent)
    /// that highlights the type and opens its info panel.
    /// </summary>
    static GameObject BuildingPrefab(string name)
    {
        GameObject root = new GameObject(name);
        BuildModel model = root.AddComponent<BuildModel>();
        model.animator = PoolViews.AddAnimator(root, new AnimationClip("Take 001", 2f, true));
        model.skinned = PoolViews.AddMesh(root);
        model.modelGo = model.skinned.gameObject;
        root.AddComponent<BoxCollider>();
        BuildBox box = root.AddComponent<BuildBox>();
        box.buildModel = model;
        root.AddComponent<BuildEvent>().buildBox = box;
        return root;
    }

    /// <summary>
    /// The building shown in a UI cell or tip: the scripts put a copy under a canvas object at
    /// this prefab's position, so it stands in front of the canvas, scaled to UI units.
    /// </summary>
    static GameObject DisplayModel(string name)
    {
        GameObject root = new GameObject(name);
        root.transform.localPosition = new Vector3(0f, 0f, -100f);
        root.transform.localScale = new Vector3(100f, 100f, 100f);
        PoolViews.AddAnimator(root, new AnimationClip("Take 001", 2f, true));
        PoolViews.AddMesh(root);
        return root;
    }
}
