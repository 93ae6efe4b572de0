// View of scene Game: the camera and light, the world (FactoryManager, which GameManager finds by
// name, and the treasure, threat, water and particle managers) and the End screen. The canvas
// (with the gesture panel, which UITutorial binds) and the pooled objects come from their own views.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using HighlightingSystem;

public static class GameScene
{
    public static void Build()
    {
        Light light = AddLight();
        AddCamera(light);
        Views.Child<EventSystem>(null, "EventSystem");

        GameObject game = Views.Child(null, "Game");
        AddFactory(game);
        AddTreasure(game);
        AddThreat(game);
        AddWater(game);
        AddParticles(game);

        AddEnd(game);
    }

    static Light AddLight()
    {
        // MainCamera.LightTween sets its colour, place, range and intensity per era.
        Light light = Views.Child<Light>(null, "Point Light");
        light.transform.localPosition = new Vector3(0, 3, 0);
        return light;
    }

    /// <summary>
    /// Camera.main: above and behind the table (UIMenu.cameraStartV3), looking at its centre.
    /// </summary>
    static void AddCamera(Light light)
    {
        Camera camera = Views.Child<Camera>(null, "Main Camera");
        camera.tag = "MainCamera";
        camera.orthographicSize = 10f;
        camera.transform.localPosition = new Vector3(0f, 15f, -20f);
        camera.transform.LookAt(Vector3.zero);

        MainCamera main = camera.gameObject.AddComponent<MainCamera>();
        main.highlighting = camera.gameObject.AddComponent<HighlightingRenderer>();
        main.shockWave = camera.gameObject.AddComponent<CameraFilterPack_Distortion_ShockWave>();
        main.shockWave.enabled = false;
        main.earthMat = new Material("Earth");
        main.sceneLight = light;
        main.animator = PoolViews.AddAnimator(camera.gameObject,
            new AnimationClip("隐藏Glow11", 1f),
            new AnimationClip("显示Glow11", 1f));
    }

    /// <summary>
    /// GameManager.InitFactoryManager adds FactoryManager to the object of that name. Its Start
    /// finds "Fire" and "Builds" (the rings "Builds" + SysConfig baseBuildNumInCircle [0, 7, 8, 9],
    /// each ring after the first turned by its count in degrees, as InitBuildGo makes them), and
    /// BuildPos and HumenPos below it.
    /// </summary>
    static void AddFactory(GameObject game)
    {
        GameObject factory = Views.Child(game, "FactoryManager");
        Views.Child(factory, "Fire");

        GameObject builds = Views.Child(factory, "Builds");
        Views.Child(builds, "Builds0");
        foreach (int count in new int[] { 7, 8, 9 })
        {
            Views.Child(builds, "Builds" + count).transform.Rotate(0, count, 0);
        }

        // Slots of the 7, 8 and 9 building rings, outside the first buildings (radius 8).
        BuildPos buildPos = Views.Child<BuildPos>(factory, "BuildPos");
        buildPos.build14TF = WorldViews.Ring(buildPos.gameObject, "Build14_", 7, 10f);
        buildPos.build18TF = WorldViews.Ring(buildPos.gameObject, "Build18_", 8, 12f);
        buildPos.build22TF = WorldViews.Ring(buildPos.gameObject, "Build22_", 9, 14f);

        // Couples' meeting places between the people (radius 2.5 to 4) and the buildings, one per
        // couple of the at most 20 people shown; a slot is taken while its object is active, so
        // all start inactive.
        HumenPos humenPos = Views.Child<HumenPos>(factory, "HumenPos");
        humenPos.humenPos = WorldViews.Ring(humenPos.gameObject, "Pos", 10, 6f);
        foreach (Transform slot in humenPos.humenPos)
        {
            slot.gameObject.SetActive(false);
        }
    }

    static void AddTreasure(GameObject game)
    {
        TreasureManager treasure = Views.Child<TreasureManager>(game, "TreasureManager");
        treasure.pos = WorldViews.Ring(treasure.gameObject, "Pos", 6, 5f);
    }

    static void AddThreat(GameObject game)
    {
        ThreatManager threat = Views.Child<ThreatManager>(game, "ThreatManager");
        // Start points of the threats' paths, at the edge of the table.
        threat.posList = WorldViews.Ring(threat.gameObject, "Pos", 8, 16f);
        threat.threatTrans = Views.Child(threat.gameObject, "Threats").transform;
    }

    static void AddWater(GameObject game)
    {
        WaterManager water = Views.Child<WaterManager>(game, "WaterManager");
        water.decorationLayer = Views.Child(water.gameObject, "Decoration").transform;
        // Puddle spots; WaterManager keeps five of them at random.
        water.waterTF = WorldViews.Ring(water.gameObject, "Water", 8, 6.5f);
    }

    /// <summary>
    /// The sign and disaster effects, all hidden until played.
    /// </summary>
    static void AddParticles(GameObject game)
    {
        ParticleManager particle = Views.Child<ParticleManager>(game, "ParticleManager");
        GameObject go = particle.gameObject;
        particle.psLoveArray = Systems(go, "Love", 2);
        particle.psAddArray = Systems(go, "Add", 1);
        particle.psRainArray = Systems(go, "Rain", 1);
        // One pending strike per ray (ParticleManager.psrayIEArray holds five).
        particle.psRayArray = Systems(go, "Ray", 5);
        particle.psSoundArray = Systems(go, "Sound", 1);
        particle.psWindArray = Systems(go, "Wind", 1);
        particle.psGoldArray = Systems(go, "Gold", 1);
        particle.threatRay = Systems(go, "ThreatRay", 1)[0];

        // The flood plays the take that matches the rain's duration; FloodManager drowns people
        // while it is shown.
        GameObject flood = Views.Child(go, "Flood");
        particle.flood = PoolViews.AddAnimator(flood,
            new AnimationClip("Take30", 30f), new AnimationClip("Take25", 25f),
            new AnimationClip("Take20", 20f), new AnimationClip("Take15", 15f));
        flood.AddComponent<FloodManager>();
        particle.floodDis = flood.AddComponent<DisasterEffect>();
        particle.floodDis.isRain = true;
        flood.SetActive(false);

        // The tornado crosses the table over the wind's duration.
        GameObject tornado = Views.Child(go, "Tornado");
        particle.tornado = PoolViews.AddAnimator(tornado, new AnimationClip("Take 001", 1f, true));
        tornado.AddComponent<WindAI>();
        particle.windDis = tornado.AddComponent<DisasterEffect>();
        particle.windDis.isWind = true;
        tornado.SetActive(false);

        particle.locust = Views.Child<Locust>(go, "Locust");
        particle.locust.duration = 10f;
        particle.locust.gameObject.SetActive(false);
        particle.plague = Views.Child<Plague>(go, "Plague");
        particle.plague.duration = 10f;
        particle.plague.gameObject.SetActive(false);
    }

    static ParticleSystem[] Systems(GameObject parent, string name, int count)
    {
        ParticleSystem[] list = new ParticleSystem[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = Views.Child<ParticleSystem>(parent, count == 1 ? name : name + i);
            list[i].gameObject.SetActive(false);
        }
        return list;
    }

    /// <summary>
    /// The ending screen: End shows its canvas and one of ends (1 to 4 from BuildMap, 7 from the
    /// history replay) and hides the world; ClickBtn closes it.
    /// </summary>
    static void AddEnd(GameObject game)
    {
        End end = Views.Child<End>(null, "End");
        end.game = game;
        GameObject canvas = WorldViews.RootCanvas("EndCanvas");
        canvas.transform.SetParent(end.transform, false);
        end.canvas = canvas;

        end.ends = new GameObject[8];
        GameObject ends = CanvasViews.UI(canvas, "Ends");
        foreach (int id in new int[] { 1, 2, 3, 4, 7 })
        {
            end.ends[id] = CanvasViews.UI<Image>(ends, "End" + id).gameObject;
            end.ends[id].SetActive(false);
        }

        Button click = CanvasViews.UI<Button>(canvas, "ClickBtn");
        CanvasViews.Stretch(click.gameObject);
        end.cliclBtnImg = click.gameObject.AddComponent<Image>();
        end.btns = new Button[] { click };

        GameObject layout = CanvasViews.UI(canvas, "TextLayout");
        end.textLayout = layout.transform;
        // The endings' texts have three lines (Localization endDescript).
        end.descripts = new Text[4];
        for (int i = 0; i < end.descripts.Length; i++)
        {
            end.descripts[i] = CanvasViews.UI<Text>(layout, "Descript" + (i + 1));
        }
        end.textDay = CanvasViews.UI<Text>(layout, "TextDay");
        end.textEnd = CanvasViews.UI<Text>(layout, "TextEnd");
        end.tipText = CanvasViews.UI<Text>(canvas, "TipText");
        canvas.SetActive(false);
    }
}
