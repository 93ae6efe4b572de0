/// <summary>
/// 自己写的游戏的配置文件
/// </summary>

public class Config {

    public static string version = "0.88";

    public static int width = 1920;
    public static int height = 1080;
    public static bool ISTEST = false;

    #region 本地化文件目录
    /// <summary>
    /// Resource paths for the manager prefabs and the system config data.
    /// </summary>
    public static string audiosPath { get { return "Prefabs/Manager/AudioManager"; } }
    public static string prefabsPath { get { return "Prefabs/Manager/PrefabManager"; } }
    public static string spritesPath { get { return "Prefabs/Manager/SpriteManager"; } }
    public static string materalsPath { get { return "Prefabs/Manager/MateralManager"; } }
    public static string factoryPath { get { return "Prefabs/Manager/FactoryManager"; } }
    public static string sysInfoPath { get { return "Data/SysConfig"; } }
    #endregion

    #region 保存数据
    /// <summary>
    /// Prefix shared by every key GetKey builds.
    /// </summary>
    public static string userDataSaveKey { get { return "HM_Fire_Test"; } }
    #endregion

    #region 方法

    /// <summary>
    /// Appends each non-null argument, in order, after userDataSaveKey with an underscore. For
    /// example, GetKey("a", null, "b") returns "HM_Fire_Test_a_b", because a null in the middle is
    /// skipped instead of leaving an empty segment.
    /// </summary>
    public static string GetKey(string arg0 = null, string arg1= null, string arg2 = null, string arg3 = null) {
        string key = userDataSaveKey;
        if (arg0 != null)
        {
            key += "_" + arg0;
        }
        if (arg1 != null)
        {
            key += "_" + arg1;
        }
        if (arg2 != null)
        {
            key += "_" + arg2;
        }
        if (arg3 != null)
        {
            key += "_" + arg3;
        }
        return key;
    }
    #endregion


}
