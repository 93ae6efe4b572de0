// Views of the manager prefabs under Prefabs/Manager/: AudioManager with its BGM sources and
// clips, PrefabManager with every registered prefab and model, SpriteManager and MateralManager
// with every sprite and material name the scripts ask for. Art is a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

public static class ManagerViews
{
    /// <summary>
    /// Mood track suffixes in badSource order (BGMManager.names).
    /// </summary>
    static readonly string[] moods = { "Threat", "Love", "Rain", "Ray", "Light", "Sound", "Wind", "Gold" };

    /// <summary>
    /// Sign names: phrases (SEManager.PlayPhrase), icons (UIUsingSign "sign_" + name).
    /// </summary>
    static readonly string[] signs = { "love", "rain", "ray", "light", "sound", "wind", "gold" };

    /// <summary>
    /// Effect clips played by name (AudioManager.PlaySE and SEManager).
    /// </summary>
    static readonly string[] effects =
    {
        "menuClick", "menuClickStartGame", "menuShow", "游戏内通用点击", "引导弹窗通用",
        "通用滑页1", "通用滑页2", "通用滑动提示UI", "人口减少", "封建时代威胁打击",
        "新欲望图标出现", "新灾难图标出现", "新神迹出现", "绘制神迹成功",
        "获得三个以上魂火", "获得三个以下魂火", "建筑出现1", "建筑出现2", "OUT1"
    };

    public static GameObject AudioManagerPrefab()
    {
        GameObject root = new GameObject("AudioManager");
        AudioManager audio = root.AddComponent<AudioManager>();
        List<AudioClip> clips = new List<AudioClip>();
        // The day sound (AudioClipName), played at the end of each day.
        clips.Add(new AudioClip("Days_1", 4f));
        clips.Add(new AudioClip("Days_2", 4f));
        clips.Add(new AudioClip("Days_3", 4f));
        clips.Add(new AudioClip("Days_CYM", 4f));
        foreach (string sign in signs)
        {
            clips.Add(new AudioClip(sign, 3f));
            for (int i = 1; i <= 3; i++)
            {
                clips.Add(new AudioClip(sign + i, 3f));
            }
        }
        // The drawing sustain loops its 4 to 12 s part (SEManager.PlayStartGesture).
        clips.Add(new AudioClip("SustainNew", 16f));
        foreach (string name in effects)
        {
            clips.Add(new AudioClip(name, 1.5f));
        }
        audio.audioClips = clips.ToArray();
        audio.mBGMManager = BGM(root);
        return root;
    }

    /// <summary>
    /// Music pieces of SysConfig musicConfig (era, piece A/B/C), their level 2/3 layers and mood
    /// tracks; two base sources (one piece overlaps the next), two layer sources, one per mood.
    /// </summary>
    static BGMManager BGM(GameObject parent)
    {
        BGMManager bgm = Views.Child<BGMManager>(parent, "BGM");
        List<AudioClip> clips = new List<AudioClip>();
        List<AudioClip> levelClips = new List<AudioClip>();
        List<AudioClip> badClips = new List<AudioClip>();
        for (int era = 1; era <= 5; era++)
        {
            foreach (string piece in new string[] { "A", "B", "C" })
            {
                // A and B hand over at 32 s, C at 12 s (BGMSource.SetEvent); B calls C in 4 s
                // early, at 28 s, so C hands over 40 s after B began: B's tail must end before
                // that or no source is free for the next piece.
                float length = piece == "C" ? 16f : 36f;
                string name = era + piece + "1";
                clips.Add(new AudioClip(name, length));
                levelClips.Add(new AudioClip(name + "L2", length));
                levelClips.Add(new AudioClip(name + "L3", length));
                foreach (string mood in moods)
                {
                    badClips.Add(new AudioClip(era + piece + mood, length));
                }
            }
        }
        bgm.clips = clips.ToArray();
        bgm.levelClips = levelClips.ToArray();
        bgm.badClips = badClips.ToArray();
        bgm.bgmSource = Sources(bgm, "BGMSource", 2);
        bgm.levelSource = Sources(bgm, "LevelSource", 2);
        bgm.badSource = Sources(bgm, "BadSource", moods.Length);
        return bgm;
    }

    static BGMSource[] Sources(BGMManager bgm, string prefix, int count)
    {
        BGMSource[] list = new BGMSource[count];
        for (int i = 0; i < count; i++)
        {
            GameObject go = Views.Child(bgm.gameObject, prefix + i);
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            list[i] = go.AddComponent<BGMSource>();
            list[i].audioSource = source;
            list[i].bgmManager = bgm;
        }
        return list;
    }

    /// <summary>
    /// Every prefab and model the other views registered with Views.Prefab / Views.Model.
    /// </summary>
    public static GameObject PrefabManagerPrefab()
    {
        GameObject root = new GameObject("PrefabManager");
        PrefabManager manager = root.AddComponent<PrefabManager>();
        List<GameObject> prefabs = new List<GameObject>();
        foreach (string name in Views.prefabNames)
        {
            prefabs.Add(Resources.Load<GameObject>("Prefabs/" + name));
        }
        List<GameObject> models = new List<GameObject>();
        foreach (string name in Views.modelNames)
        {
            models.Add(Resources.Load<GameObject>("Models/" + name));
        }
        manager.prefabs = prefabs.ToArray();
        manager.models = models.ToArray();
        return root;
    }

    public static GameObject SpriteManagerPrefab()
    {
        GameObject root = new GameObject("SpriteManager");
        List<string> names = new List<string>();
        // Drawn sign and its highlight (UIMain), new sign (UINewSign), sign in use (UIUsingSign).
        foreach (string sign in signs)
        {
            names.Add(char.ToUpper(sign[0]) + sign.Substring(1) + "Sign");
            names.Add("sign_" + sign);
        }
        // Day of the era (UIMain.SetDaySprite): every era has 7 days.
        for (int day = 1; day <= 7; day++)
        {
            names.Add("天数" + day);
        }
        // History pictures (SysConfig picUrl) and achievement icons (picName).
        for (int id = 101; id <= 111; id++)
        {
            names.Add("历史_" + id);
        }
        names.AddRange(new string[]
        {
            "成就_爱心", "成就_洪涝", "成就_暴乱", "成就_瘟疫", "成就_罢工", "成就_龙卷风", "成就_贪婪", "成就_信仰",
            // Gauge icons (UIHistoryCell), threat icons (UISkills), tutorial shadows (UITutorial).
            "图标_建筑_安全", "图标_建筑_文化", "图标_建筑_经济", "图标_建筑_食物", "图标_建筑_污染",
            "威胁_战争", "威胁_狼",
            "UI_负面阴影_欲望1", "UI_负面阴影_欲望2", "UI_负面阴影_饥饿1", "UI_负面阴影_饥饿2",
            "UI_负面阴影_暴力1", "UI_负面阴影_暴力2", "UI_负面阴影_疾病1", "UI_负面阴影_疾病2",
            "UI_负面阴影_贪婪1", "UI_负面阴影_贪婪2"
        });
        List<Sprite> sprites = new List<Sprite>();
        foreach (string name in names)
        {
            sprites.Add(new Sprite(name));
        }
        root.AddComponent<SpriteManager>().sprites = sprites.ToArray();
        return root;
    }

    public static GameObject MateralManagerPrefab()
    {
        GameObject root = new GameObject("MateralManager");
        // Building glass and plan mark (BuildModel), the new sign's blend (UINewSign).
        root.AddComponent<MateralManager>().source = new Material[]
        {
            new Material("Glass"), new Material("BuildMark"), new Material("AlphaBlended")
        };
        return root;
    }
}
