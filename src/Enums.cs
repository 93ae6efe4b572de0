// The game's own enums. Where the code casts, compares or saves ints the values are fixed;
// where it calls ToString() the name is a prefab, pool, scene, clip, state, skill or text key.

/// <summary>
/// Listener level; NotiCenter dispatches to levels 1 to 10 in ascending order.
/// </summary>
public enum EventLv
{
    Lv1 = 1,
    Lv2 = 2,
    Lv3 = 3,
    Lv4 = 4,
    Lv5 = 5,
    Lv6 = 6,
    Lv7 = 7,
    Lv8 = 8,
    Lv9 = 9,
    Lv10 = 10,
}

/// <summary>
/// NotiCenter events; only identity matters.
/// </summary>
public enum NCEvent
{
    AddSignEvent,
    BuildChangeEvent,
    BuildRemoveEvent,
    CostChangeEvent,
    CultureChangeEvent,
    DangerousChangeEvent,
    EconomicChangeEvent,
    FaithChangeEvent,
    FoodChangeEvent,
    GameDaysChangeEvent,
    GameTimesChangeEvent,
    GreeningChangeEvent,
    HealthChangeEvent,
    HighBuildEvent,
    NegativeNumChange,
    OnHumenDie,
    PollutionChangeEvent,
    PopChangeEvent,
    SafeChangeEvent,
    UndoSignEvent,
    UpBuildEvent,
    UpdateDisplayPopEvent,
    UpdateFallInLoveDisplayEvent,
    UseSignEvent,
}

/// <summary>
/// Prefab GameObject names in PrefabManager; name + "Pool" is the pool key.
/// </summary>
public enum PrefabName
{
    UICanvas,
    UIMain,
    UIMenu,
    UILog,
    UILogText,
    UITipWindow,
    UIUsingSign,
    OBHumen,
    OBBuild,
}

/// <summary>
/// Scene names.
/// </summary>
public enum SceneName
{
    Load,
    Game,
}

/// <summary>
/// Building type, the config's type column (1 to 7, Special above). The gauge names are aliases
/// declared after the first names, so ToString() gives Live, Food, War, Medical, Culture,
/// Pollution, Money: build buttons are named that plus "Btn", and buildEffects keys are those.
/// </summary>
public enum BuildType
{
    Live = 1,
    Food = 2,
    War = 3,
    Medical = 4,
    Culture = 5,
    Pollution = 6,
    Money = 7,
    Special = 8,

    Living = Live,
    Safe = War,
    Greening = Pollution,
    Economic = Money,
}

/// <summary>
/// BuildData.state as BuildMap sends it: 1 a planned plot growing plants, 2 under construction,
/// when the model is loaded.
/// </summary>
public enum BuildState
{
    None = 0,
    SeedPlant = 1,
    Builded = 2,
}

/// <summary>
/// BuildData.type of a plot: Plane (0) is an empty plot; the others are the building types 1 to
/// 8, each with its own first position. PlanDrug is the food plot (2), whose plants make way for
/// the model in era 1.
/// </summary>
public enum BuildPartType
{
    Plane = 0,
    EnergyAltar = 1,
    Greenhouse = 2,
    MedicineBase = 3,
    FollowerResidence = 4,
    MiracleTitan = 5,
    Hospital = 6,
    BeliefPool = 7,
    BelieveTower = 8,

    PlanDrug = Greenhouse,
}

/// <summary>
/// Skill keys in allSysSkillList, in skill icon order 0 to 6. strike is the sound skill's icon;
/// it is declared last so that value 4 prints "sound".
/// </summary>
public enum SkillName
{
    love = 0,
    rain = 1,
    ray = 2,
    light = 3,
    sound = 4,
    wind = 5,
    gold = 6,
    threat = 7,

    strike = sound,
}

/// <summary>
/// Negative shown on a person: the index into Humen.negatives and Humen.skinned. Hunger (1) and
/// Disease (3) are the overlays Humen shades every frame.
/// </summary>
public enum NegType
{
    Love = 0,
    Hunger = 1,
    Ray = 2,
    Disease = 3,
    Gold = 4,
}

/// <summary>
/// The same slots as NegType, named by their tutorials (Tutorial3 to Tutorial6).
/// </summary>
public enum Negative
{
    AntiRain = 1,
    AntiVirus = 2,
    AntiLight = 3,
    AntiMind = 4,
}

/// <summary>
/// Humen.negative: None (-1) shows nothing; the others are the NegType slots of the vices
/// (desire, hunger, greed) that a new negative may take over when nobody is free.
/// </summary>
public enum HumenNegative
{
    None = -1,
    Gluttony = 1,
    Addicted = 4,
    Adultery = 0,
}

/// <summary>
/// Person animator states; the int is saved in HumenData.status.
/// </summary>
public enum HumenBehaviour
{
    Stand,
    Dance,
    Look,
    Run,
    Walk,
    Kiss,
    Break,
    Die,
    Drowning,
}

/// <summary>
/// Steps of a couple's love walk, in order; saved in HumenData.loveStatus.
/// </summary>
public enum LoveStatus
{
    CallBack,
    WindLove,
    Nav,
    Arrive,
    DoKiss,
    Kissed,
    ZorePos,
}

/// <summary>
/// Threat animator states; the int is saved in ThreatData.status.
/// </summary>
public enum TBehaviour
{
    Stand,
    Run,
    Kill,
    Die,
}

/// <summary>
/// Tutorial n shows tutorialsGo[n - 1] and is saved as done under n.
/// </summary>
public enum TutorialTyep
{
    Tutorial1 = 1,
    Tutorial2 = 2,
    Tutorial3 = 3,
    Tutorial4 = 4,
    Tutorial5 = 5,
    Tutorial6 = 6,
    Tutorial7 = 7,
    Tutorial8 = 8,
    Tutorial9 = 9,
    Tutorial10 = 10,
}

/// <summary>
/// Tip kind; the index into UITip.bgs and UITip.texts.
/// </summary>
public enum TipType
{
    Msg = 0,
    Achie = 1,
    Hist = 2,
}

/// <summary>
/// GLock lock names.
/// </summary>
public enum LockName
{
    buildClick,
    clickThreat,
    newBuildDone,
    playPhrase,
    scrollRectSE,
    slipTipSE,
}

/// <summary>
/// GLock lock kinds.
/// </summary>
public enum LockType
{
    DateTime,
    GameTime,
    ClickTimes,
}

/// <summary>
/// Sign config ids 1 to 7; the names are the sign keys (signInfo, baseSignConsume).
/// </summary>
public enum GestureResultCode
{
    love = 1,
    rain = 2,
    ray = 3,
    light = 4,
    sound = 5,
    wind = 6,
    gold = 7,
}

/// <summary>
/// Looping day clips played by SEManager; names are clip names.
/// </summary>
public enum AudioClipName
{
    Days_1,
    Days_2,
    Days_3,
    Days_CYM,
}

/// <summary>
/// UIOnPointer actions.
/// </summary>
public enum UITag
{
    closeUI,
}

/// <summary>
/// Languages; the name is the file under Data/Localization, 0 the default.
/// </summary>
public enum Language
{
    Chinese = 0,
    English = 1,
}

/// <summary>
/// LocalizationListener keys: 0 is none, the others name a string field of LocalizationText.
/// </summary>
public enum TextType
{
    None = 0,
    newGameText,
    newSignText,
    newSignFailText,
    addFaithNumText,
    overflowFaithNum,
    days,
    locking,
    times,
    get,
    signDraw,
    signTip_001,
    signTip_002,
}

/// <summary>
/// UILog line levels. Global, so it hides UnityEngine.LogType, which UILog names in full.
/// </summary>
public enum LogType
{
    DEBUG,
    INFO,
    WARNING,
    ERROR,
}
