// Views of the pooled world prefabs that PrefabManager holds by name (Load.AddRes and the
// UpdateModel calls pool them): people, buildings and threats (HumenViews, BuildViews,
// ThreatViews), and here the fire, the love sign, the treasure chest, the puddle, the plants and
// the faith collector. Art is a blank placeholder.
using UnityEngine;

public static class PoolViews
{
    public static void Register()
    {
        HumenViews.Register();
        BuildViews.Register();
        ThreatViews.Register();

        // The fire of each era (SysConfig fire prefabName; Fire.UpdateModel).
        for (int era = 1; era <= 5; era++)
        {
            string name = "火焰_" + era;
            Views.Prefab(name, () => FirePrefab(name));
        }
        Views.Prefab("Love", LovePrefab);
        Views.Prefab("信仰", TreasurePrefab);
        Views.Prefab(WaterManager.waterPrefabName, WaterPrefab);
        // Plants 植被1 to 植被5 (WaterManager.CreatPlant picks one at random).
        for (int i = 1; i <= 5; i++)
        {
            string name = WaterManager.plantPrefabName + i;
            Views.Prefab(name, () => PlantPrefab(name));
        }
        Views.Prefab(Faith.faithPoolName, CollectFaithPrefab);
    }

    /// <summary>
    /// An Animator whose states are the given clips; the first is the default state.
    /// </summary>
    public static Animator AddAnimator(GameObject go, params AnimationClip[] clips)
    {
        Animator animator = go.AddComponent<Animator>();
        animator.runtimeAnimatorController = new RuntimeAnimatorController(go.name, clips);
        return animator;
    }

    /// <summary>
    /// The placeholder mesh of a model: a child "Mesh" with its own material.
    /// </summary>
    public static SkinnedMeshRenderer AddMesh(GameObject go)
    {
        SkinnedMeshRenderer skinned = Views.Child<SkinnedMeshRenderer>(go, "Mesh");
        skinned.material = new Material(go.name);
        return skinned;
    }

    /// <summary>
    /// Fire.UpdateAni plays "Take 001" on the model's own Animator at the game clock's 2 s phase.
    /// </summary>
    static GameObject FirePrefab(string name)
    {
        GameObject root = new GameObject(name);
        AddAnimator(root, new AnimationClip("Take 001", 2f, true));
        return root;
    }

    /// <summary>
    /// The heart over a person in love (Humen.WindLove, pool "LovePool"); it only moves and turns.
    /// </summary>
    static GameObject LovePrefab()
    {
        return new GameObject("Love");
    }

    /// <summary>
    /// The treasure chest (TreasureManager, pool "TreasurePool"). TreasureManager names the
    /// object after the treasure id and Open reads that name from the object the tap reaches, so
    /// TreasureEvent sits on the root; the tag is what PointerPassEvent and FactoryManager.Ray
    /// look for.
    /// </summary>
    static GameObject TreasurePrefab()
    {
        GameObject root = new GameObject("信仰");
        root.tag = "Treasure";
        root.AddComponent<BoxCollider>();
        root.AddComponent<TreasureEvent>();
        return root;
    }

    /// <summary>
    /// A puddle (WaterManager, pool "waterPool"): Water sizes its ripple and halo; a tap shows
    /// the puddle's info card.
    /// </summary>
    static GameObject WaterPrefab()
    {
        GameObject root = new GameObject(WaterManager.waterPrefabName);
        root.tag = "Water";
        Water water = root.AddComponent<Water>();
        water.corrugated = Views.Child<ParticleSystem>(root, "Corrugated");
        water.halo = Views.Child<ParticleSystem>(root, "Halo");
        root.AddComponent<BoxCollider>();
        root.AddComponent<WaterEvent>();
        return root;
    }

    /// <summary>
    /// A plant on a seed plot or the decoration layer; WaterManager returns it to its pool by
    /// this name.
    /// </summary>
    static GameObject PlantPrefab(string name)
    {
        return new GameObject(name);
    }

    /// <summary>
    /// The faith collector (Faith, pool Faith.faithPoolName): CollectFaith plays "Take 001" at the
    /// game clock's 8 s phase and adds its CheckCollectFaith event at the clip's end, so the
    /// Animator is on the same object as the script.
    /// </summary>
    static GameObject CollectFaithPrefab()
    {
        GameObject root = new GameObject(Faith.faithPoolName);
        CollectFaith collect = root.AddComponent<CollectFaith>();
        collect.animator = AddAnimator(root, new AnimationClip("Take 001", 8f, true));
        return root;
    }
}
