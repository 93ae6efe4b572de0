// Views of the people: the pooled person OBHumen (HumenFactory, pool "OBHumenPool") and the art of
// each era 人物_1 to 人物_5 (SysConfig humen prefabName), which Humen.UpdateModel pools by name
// and puts under the person's modelParent. Art is a blank placeholder.
using UnityEngine;
using UnityEngine.AI;

public static class HumenViews
{
    public static void Register()
    {
        Views.Prefab(PrefabName.OBHumen.ToString(), HumenPrefab);
        for (int era = 1; era <= 5; era++)
        {
            string name = "人物_" + era;
            Views.Prefab(name, () => ModelPrefab(name));
        }
    }

    /// <summary>
    /// The person: Humen with its flood box (FloodPiece drowns colliders tagged "Flotage" that
    /// carry Humen), the model parent whose NavMeshAgent walks couples to their meeting place and
    /// back, the plague mark, and one negative overlay per NegType (ShowNegative uses the type as
    /// the index into negatives and skinned, shading 1 and 3 every frame).
    /// </summary>
    static GameObject HumenPrefab()
    {
        GameObject root = new GameObject(PrefabName.OBHumen.ToString());
        root.tag = "Flotage";
        Humen humen = root.AddComponent<Humen>();
        humen.box = root.AddComponent<BoxCollider>();

        humen.modelParent = Views.Child(root, "Model");
        humen.modelParent.AddComponent<NavMeshAgent>();

        humen.plagueGo = Views.Child(root, "Plague");
        humen.plagueGo.SetActive(false);

        int count = System.Enum.GetValues(typeof(NegType)).Length;
        humen.negatives = new Animator[count];
        humen.skinned = new SkinnedMeshRenderer[count];
        for (int i = 0; i < count; i++)
        {
            GameObject negative = Views.Child(root, "Negative" + (NegType)i);
            humen.negatives[i] = PoolViews.AddAnimator(negative, new AnimationClip("Take 001", 2f, true));
            // Its texture offset shows how far the negative has grown.
            humen.skinned[i] = PoolViews.AddMesh(negative);
            // A tap shows its tutorial page as a tip: pages 2 to 6 follow the NegType order.
            negative.AddComponent<NegativeEvent>().type = (TutorialTyep)(i + 2);
            negative.SetActive(false);
        }
        return root;
    }

    /// <summary>
    /// One era's person: HumenModel with the Animator whose states are the HumenBehaviour names
    /// (Dance 2 s, Look 3 s and Kiss 2.5 s loop at the game clock's phase; Break and Kiss end with
    /// the events HumenModel takes), and HumenEvent, so a tap on the person breaks what they do.
    /// </summary>
    static GameObject ModelPrefab(string name)
    {
        GameObject root = new GameObject(name);
        root.tag = "Humen";
        HumenModel model = root.AddComponent<HumenModel>();
        model.animator = PoolViews.AddAnimator(root,
            new AnimationClip(HumenBehaviour.Stand.ToString(), 2f, true),
            new AnimationClip(HumenBehaviour.Dance.ToString(), 2f, true),
            new AnimationClip(HumenBehaviour.Look.ToString(), 3f, true),
            new AnimationClip(HumenBehaviour.Run.ToString(), 1f, true),
            new AnimationClip(HumenBehaviour.Walk.ToString(), 1f, true),
            new AnimationClip(HumenBehaviour.Kiss.ToString(), 2.5f, true,
                new AnimationEvent { functionName = "OnKissEnd", time = 2.5f }),
            new AnimationClip(HumenBehaviour.Break.ToString(), 2f,
                new AnimationEvent { functionName = "OnBreakEnd", time = 2f }),
            new AnimationClip(HumenBehaviour.Die.ToString(), 2f),
            new AnimationClip(HumenBehaviour.Drowning.ToString(), 2f, true));
        model.skinned = PoolViews.AddMesh(root);
        root.AddComponent<BoxCollider>();
        root.AddComponent<HumenEvent>().model = model;
        return root;
    }
}
