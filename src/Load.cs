/*
 * Runs the loading screen. In Start it loads manager resources, adds a highlighting renderer to
 * the main camera and creates every object pool synchronously. Update then switches to the game
 * scene once all three flags are set, and one second later crossfades the animator to Loaded.
 * OnCompleteAni waits for the UI canvas, starts the menu, and destroys this object once the menu
 * background is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
public class Load : MonoBehaviour {

    public Image[] images;
    public Animator animator;
    public Text tip;

    public Image loadBarFore;
    GameManager gameManager;
    bool isLoad;
    bool isAdded;
    bool isAddHR;
    bool isDestroy;
    bool isGameScene;
    float totalTime;
    float doFadeStartTime;
    void Awake() {
        // Survives scene loads, so it has to be destroyed explicitly, which OnCompleteAni and
        // DestroyThis do.
        DontDestroyOnLoad(gameObject);
    }
    // Use this for initialization
    void Start () {
        
        gameManager = GameManager.Instance;
        LoadRes();
        AddHighlightingRenderer();
        AddRes();
        tip.text = "这是一个扮演神的世界";
	}
	
	// Update is called once per frame
	void Update () {
        // Unscaled time, so the sequence advances even when the time scale is zero.
        totalTime += Time.unscaledDeltaTime;
        // All three flags are set synchronously in Start, so this fires on the first Update;
        // isGameScene keeps it from running twice.
        if (isLoad && isAdded && isAddHR && !isGameScene)
        {
            isGameScene = true;
            gameManager.GameScene(null);
            doFadeStartTime = totalTime + 1;
        }
        // isDestroy makes the crossfade to Loaded happen only once.
        if (!isDestroy && isGameScene && totalTime > doFadeStartTime)
        {
            isDestroy = true;
            animator.CrossFade("Loaded", 0, 0);
        }
    }

    void LoadRes()
    {
        // Resource loaders are chained in a fixed order, and AddRes, called after this, takes its
        // prefabs from PrefabManager.
        gameManager.LoadPooler().LoadPrefabs().LoadSprites().LoadMaterals()
            .LoadAudios().LoadGestureLibrary();
        isLoad = true;
        Debug.Log("资源加载完成");
    }

    void AddHighlightingRenderer()
    {
        Camera.main.gameObject.AddComponent<HighlightingSystem.HighlightingRenderer>();
        isAddHR = true;
        Debug.Log("插件加载完成");
    }

    void AddRes() {

        PoolerManager.Instance.CreatePool(Faith.faithPoolName, PrefabManager.Instance.GetPrefab(Faith.faithPoolName));
        // The fire and human art prefab names come from SysData config rather than being fixed, so
        // the pool names follow that config.
        string firePrefab = SysData.GetFireConfigByTimes().prefabName;
        PoolerManager.Instance.CreatePool(firePrefab, PrefabManager.Instance.GetPrefab(firePrefab));

        // The displayed human count is passed as the size argument of the three human-related
        // pools below.
        int proportionHumen = UserData.gameInfo.GetDisplayHumenNum(false);

        PoolerManager.Instance.CreatePool(FactoryManager.mHumenPoolName, PrefabManager.Instance.GetPrefab(PrefabName.OBHumen), proportionHumen);

        string humenArt = SysData.GetHumenConfigByTimes().prefabName;
        PoolerManager.Instance.CreatePool(humenArt, PrefabManager.Instance.GetPrefab(humenArt), proportionHumen);
        
        string prayPool = Humen.lovePoolName;
        PoolerManager.Instance.CreatePool(prayPool, PrefabManager.Instance.GetPrefab("Love"), proportionHumen);

        PoolerManager.Instance.CreatePool(FactoryManager.mBuildPoolName, PrefabManager.Instance.GetPrefab(PrefabName.OBBuild));
        PoolerManager.Instance.CreatePool(TreasureManager.TreasurePoolName, PrefabManager.Instance.GetPrefab("信仰"));
        PoolerManager.Instance.CreatePool(UIEffects.CollectFlamePool, PrefabManager.Instance.GetPrefab("UICollectFlame"));//特效
        PoolerManager.Instance.CreatePool(UIEffects.NewPopulationPool, PrefabManager.Instance.GetPrefab("UINewPopulation"));//特效

        PoolerManager.Instance.CreatePool(ThreatManager.ThreatPoolName, PrefabManager.Instance.GetPrefab("OBThreat"));
        PoolerManager.Instance.CreatePool(ThreatManager.WolfPoolName, PrefabManager.Instance.GetPrefab(ThreatManager.WolfPoolName));
        PoolerManager.Instance.CreatePool(ThreatManager.NubiansPoolName, PrefabManager.Instance.GetPrefab(ThreatManager.NubiansPoolName));
        PoolerManager.Instance.CreatePool(ThreatManager.HunsPoolName, PrefabManager.Instance.GetPrefab(ThreatManager.HunsPoolName));
        PoolerManager.Instance.CreatePool(ThreatManager.GermansPoolName, PrefabManager.Instance.GetPrefab(ThreatManager.GermansPoolName));
        PoolerManager.Instance.CreatePool(ThreatManager.TerroristPoolName, PrefabManager.Instance.GetPrefab(ThreatManager.TerroristPoolName));

        PoolerManager.Instance.CreatePool(WaterManager.waterPool, PrefabManager.Instance.GetPrefab(WaterManager.waterPrefabName));
        // Five plant pools with suffixes 1 to 5, each built from the plant prefab with the same
        // number.
        PoolerManager.Instance.CreatePool(WaterManager.plantPool + "1", PrefabManager.Instance.GetPrefab(WaterManager.plantPrefabName + "1"));
        PoolerManager.Instance.CreatePool(WaterManager.plantPool + "2", PrefabManager.Instance.GetPrefab(WaterManager.plantPrefabName + "2"));
        PoolerManager.Instance.CreatePool(WaterManager.plantPool + "3", PrefabManager.Instance.GetPrefab(WaterManager.plantPrefabName + "3"));
        PoolerManager.Instance.CreatePool(WaterManager.plantPool + "4", PrefabManager.Instance.GetPrefab(WaterManager.plantPrefabName + "4"));
        PoolerManager.Instance.CreatePool(WaterManager.plantPool + "5", PrefabManager.Instance.GetPrefab(WaterManager.plantPrefabName + "5"));
        isAdded = true;
        Debug.Log("节点实例化完成");
    }

    void DestroyThis()
    {
        animator.CrossFade("Loaded", 0, 0);
        for (int i = 0; i < images.Length; i++)
        {
            images[i].DOFade(0, 1).SetUpdate(true);
        }
        // Images and tip fade out over one second, ignoring time scale. When the tip's fade ends,
        // the menu is started and this object is destroyed.
        tip.DOFade(0, 1).SetUpdate(true).OnComplete(delegate {
            UIMenu uiMenu = UICanvas.Instance.GetUIComponent<UIMenu>();
            if (uiMenu)
            {
                uiMenu.MSetStart();
                uiMenu.ShowTween();
                uiMenu.ShowBgByAwake(null);
            }
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// If UICanvas does not exist yet, this method reschedules itself through GameManager.DelayDo.
    /// Destruction waits for the menu background's callback rather than happening immediately.
    /// </summary>
    public void OnCompleteAni() {
        UICanvas canvasUI = UICanvas.Instance;
        if (canvasUI)
        {
            UIMenu uiMenu = UICanvas.Instance.GetUIComponent<UIMenu>();
            if (uiMenu)
            {
                uiMenu.MSetStart();
                uiMenu.ShowTween();
                uiMenu.ShowBgByAwake(()=> { Destroy(gameObject); }) ;
            }
        }
        else {
            gameManager.DelayDo(OnCompleteAni, 1);
        }
    }
}
