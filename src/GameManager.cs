/*
 * Keeps one persistent root object that starts up global data and hosts the game's managers. Awake
 * registers it as the instance, keeps it across scene loads, and initialises localisation, system
 * data and saved user data; Start then configures DOTween. The Load and Init methods each create
 * one manager under this object and return this, so callers can chain them. LoadScene and
 * GameScene load a scene in a coroutine, then create the UI canvas and, in the Game scene only,
 * the factory manager before running the callback. The remaining methods pause, resume, stop or
 * restart play through AudioManager and the other subsystems.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening;

public class GameManager : MonoBehaviour {

    private static GameManager mInstance = null;
    private SpriteManager mSpriteManager;
    private AudioManager mAudioManager;
    private PrefabManager mPrefabManager;
    private MateralManager mMateralManager;
    private PoolerManager mPoolerManager;
    private FactoryManager mFactoryManager;
    private UICanvas mMainCanvas;

    public GestureLibrary gestureLibrary;

    /// <summary>
    /// Falls back to searching the scene, then to a new empty object named after the class.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
                if (mInstance == null)
                {
                    mInstance = new GameObject().AddComponent<GameManager>();
                    mInstance.gameObject.name = mInstance.GetType().FullName;
                }
            }
            return mInstance;
        }
    }
    private void Awake()
    {
        // Whichever GameManager wakes last becomes the instance, even if the getter had already
        // found another one.
        mInstance = this;

        // Because the managers are parented below this object, they also survive scene loads.
        DontDestroyOnLoad(this);
        // Log output is enabled only when Utility.IsEditor() returns true.
        Debug.unityLogger.logEnabled = Utility.IsEditor();

        Localization.Initialize();

        ///初始化系统配置
        SysData.Initialize();
        // User data is initialised before the saved game is loaded into it.
        UserData.Initialize();
        UserData.LoadGameData();
    }
    void Start()
    {
        // Turns on recycling and safe mode and logs only errors; capacity is 200 tweeners and 10
        // sequences.
        DOTween.Init(true,true, LogBehaviour.ErrorsOnly).SetCapacity(200, 10);
        DOTween.showUnityEditorReport = false;
    }
    public GameManager LoadAudios()
    {
        // Each Load method instantiates the prefab at a Config path, takes the manager component
        // from it, parents it here and names it after the component's type.
        mAudioManager = Instantiate(Utility.Load<GameObject>(Config.audiosPath)).GetComponent<AudioManager>();
        mAudioManager.transform.SetParent(this.transform);
        mAudioManager.name = mAudioManager.GetType().FullName;
        return this;
    }
    public GameManager LoadPrefabs()
    {
        mPrefabManager = Instantiate(Utility.Load<GameObject>(Config.prefabsPath)).GetComponent<PrefabManager>();
        mPrefabManager.transform.SetParent(this.transform);
        mPrefabManager.name = mPrefabManager.GetType().FullName;
        return this;
    }
    public GameManager LoadSprites()
    {
        mSpriteManager = Instantiate(Utility.Load<GameObject>(Config.spritesPath)).GetComponent<SpriteManager>();
        mSpriteManager.transform.SetParent(this.transform);
        mSpriteManager.name = mSpriteManager.GetType().FullName;
        return this;
    }
    public GameManager LoadMaterals()
    {
        mMateralManager = Instantiate(Utility.Load<GameObject>(Config.materalsPath)).GetComponent<MateralManager>();
        mMateralManager.transform.SetParent(this.transform);
        mMateralManager.name = mMateralManager.GetType().FullName;
        return this;
    }
    public GameManager LoadPooler()
    {
        // The pooler has no prefab: an empty object carries the component and is passed to
        // SetPooler.
        GameObject poolerGo = new GameObject(typeof(PoolerManager).FullName);
        poolerGo.transform.SetParent(this.transform);
        mPoolerManager = poolerGo.AddComponent<PoolerManager>();
        mPoolerManager.SetPooler(poolerGo);
        return this;
    }
    public GameManager InitUICanvas()
    {
        // The guard makes repeated scene loads create the canvas once. It is parented here, so it
        // outlives later scene changes.
        if (mMainCanvas == null)
        {
            GameObject mainCanvas = PrefabManager.Instance.GetPrefab(PrefabName.UICanvas);
            GameObject canvasObj = GameObject.Instantiate(mainCanvas);
            canvasObj.name = "UICanvas";
            canvasObj.transform.SetParent(this.transform);

            mMainCanvas = canvasObj.GetComponentInChildren<UICanvas>();
        }
        return this;
    }
   
    public GameManager InitFactoryManager()
    {
        if (mFactoryManager == null)
        {
            // Only the Game scene gets a factory. The component is added to the scene object named
            // FactoryManager, so that object must exist in the Game scene.
            if(SceneManager.GetActiveScene().name == Enum.GetName(typeof(SceneName),SceneName.Game))
            {
                mFactoryManager = GameObject.Find("FactoryManager").AddComponent<FactoryManager>();
            }
        }
        return this;
    }
    public GameManager LoadGestureLibrary()
    {
        gestureLibrary = new GestureLibrary("fire_shapes", false);
        return this;
    }
    public UICanvas GetUICanvas()
    {
        return mMainCanvas;
    }
    public SpriteManager GetSpriteManager()
    {
        return mSpriteManager;
    }
    public AudioManager GetAudioManager()
    {
        return mAudioManager;
    }
    public PrefabManager GetPrefabManager()
    {
        return mPrefabManager;
    }
    public MateralManager GetMateralManager()
    {
        return mMateralManager;
    }
    public PoolerManager GetPoolerManager()
    {
        return mPoolerManager;
    }
    public FactoryManager GetFactoryManager()
    {
        return mFactoryManager;
    }
    public GameManager LoadScene(Action callBack = null)
    {        
        StartCoroutine(LoadScene(Enum.GetName(typeof(SceneName), SceneName.Load), callBack));
        return this;
    }
    public GameManager GameScene(Action callBack = null)
    {
        StartCoroutine(LoadScene(Enum.GetName(typeof(SceneName), SceneName.Game), callBack));
        return this;
    }
    private IEnumerator LoadScene(string sceneName , Action callBack = null)
    {        
        AsyncOperation async = null;
        // Loading the already active scene is skipped. async then stays null, and yield return
        // null just waits one frame.
        if(SceneManager.GetActiveScene().name!=sceneName)
        {
            async = SceneManager.LoadSceneAsync(sceneName);
        }        
        yield return async;

        // Runs after the new scene is active, so GameObject.Find in InitFactoryManager searches
        // that scene.
        InitUICanvas();
        InitFactoryManager();
        
        if (callBack != null)
        {

            callBack();
        }
    }
    /// <summary>
    /// Returns the started routine so a caller can cancel it with StopCoroutine on this object, as
    /// ParticleManager does.
    /// </summary>
    public IEnumerator DelayDo(Action action, float delaySeconds = 0.0f)
    {
        IEnumerator routine = OnDelayDo(action, delaySeconds);
        StartCoroutine(routine);
        return routine;
    }
    private IEnumerator OnDelayDo(Action action, float delaySeconds = 0.0f)
    {
        // A zero delay waits for the end of the current frame. Any other delay uses
        // WaitForSeconds, which counts scaled time and so stalls while the game is paused.
        if(delaySeconds == 0.0f)
        {
            yield return new WaitForEndOfFrame();
        }
        else
        {
            yield return new WaitForSeconds(delaySeconds);
        }
        
        if (action != null)
        {
            action();
        }
    }
    public void PauseGame()
    {
        // timeScale 0 also freezes scaled timers such as WaitForSeconds and Time.deltaTime.
        Time.timeScale = 0.0f;

        AudioManager.Instance.PauseBGM().PauseDays().PausePhrase();
    }
    public void PlayGame(bool isStoppingTime = true)
    {
        Time.timeScale = 1.0f;

        AudioManager.Instance.UnPauseBGM().UnPauseDays().UnPausePhrase();
    }

    public void StopGame()
    {
        AudioManager.Instance.StopBGM().StopDays().StopPhrase();
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void ReStartGame()
    {
        // Fresh game data comes first, then each subsystem drops the objects and effects of the
        // previous run.
        UserData.NewGameData();
        AudioManager.Instance.OnNewGame();
        UILog.RemoveAll();
        UINewSign.OnRemove();
        TreasureManager.RemoveAll();
        WaterManager.RemoveAll(true);
        FactoryManager.Instance.Recycle();
        ParticleManager.Remove();
        ThreatManager.Instance.Remove();
        UITipCtrl.OnRemove();
        UIEffects.Instance.OnRemove();
    }
}
