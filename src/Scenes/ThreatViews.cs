// Views of the threats: the pooled threat OBThreat (ThreatManager, pool "OBThreatPool") and the
// model of each era, which Threat pools by name (威胁_狼 ... 威胁_恐怖分子, the ThreatManager pool
// names) and puts under the threat. Art is a blank placeholder.
using UnityEngine;
using UnityEngine.AI;

public static class ThreatViews
{
    public static void Register()
    {
        Views.Prefab("OBThreat", ThreatPrefab);
        foreach (string name in new string[]
        {
            ThreatManager.WolfPoolName, ThreatManager.NubiansPoolName, ThreatManager.HunsPoolName,
            ThreatManager.GermansPoolName, ThreatManager.TerroristPoolName
        })
        {
            Views.Prefab(name, () => ModelPrefab(name));
        }
    }

    /// <summary>
    /// The threat: Threat with the NavMeshAgent that walks it to its target (speed set per era),
    /// and EnemyEvent, so a tap on it or its model kills it; the tag is what PointerPassEvent and
    /// FactoryManager.Ray look for.
    /// </summary>
    static GameObject ThreatPrefab()
    {
        GameObject root = new GameObject("OBThreat");
        root.tag = "Threat";
        Threat threat = root.AddComponent<Threat>();
        threat.navMeshAgent = root.AddComponent<NavMeshAgent>();
        root.AddComponent<BoxCollider>();
        root.AddComponent<EnemyEvent>().threat = threat;
        return root;
    }

    /// <summary>
    /// One era's threat: an Animator whose states are the TBehaviour names (Stand first, the state
    /// a new threat starts in; the kill takes 1.3 s before the threat runs back).
    /// </summary>
    static GameObject ModelPrefab(string name)
    {
        GameObject root = new GameObject(name);
        PoolViews.AddAnimator(root,
            new AnimationClip(TBehaviour.Stand.ToString(), 2f, true),
            new AnimationClip(TBehaviour.Run.ToString(), 1f, true),
            new AnimationClip(TBehaviour.Kill.ToString(), 1.3f),
            new AnimationClip(TBehaviour.Die.ToString(), 2f));
        PoolViews.AddMesh(root);
        return root;
    }
}
