// The arcade run's prefabs: the blank game row, the row layouts it picks from, the booster and jump pads, and the pick-up items.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
    const string Arcade = "prefabs/Platforms/ARCADE/";

    /// <summary>Row layouts GameRow.buildRow picks from: path, layout (S single, D double, H double hard) and options
    /// (move: moving platforms, dir: random direction, y: z offsets, height / depth: resized parts, death: a death row,
    /// fixed: a fixed layout with its own coins and no random items, nodup: no duplicate, extra: a second line of blocks).</summary>
    static readonly (string path, char layout, string options)[] rows =
    {
        ("EASY/1", 'S', ""),
        ("MEDIUM/1", 'D', ""),
        ("MEDIUM/2", 'D', "y"),
        ("MEDIUM/3", 'S', "move"),
        ("HARD/1", 'H', ""),
        ("HARD/2", 'H', "dir"),
        ("HARD/3", 'D', "height"),
        ("HARD/4", 'S', "death depth"),
        ("COMBO/1", 'D', "move"),
        ("COMBO/2", 'H', "extra"),
        ("COMBO/3", 'S', "height depth"),
        ("COMBO/4", 'S', "fixed nodup"),
        ("COMBO/5", 'D', "dir extra nodup"),
        ("COMBO/6", 'H', "depth"),
        ("COMBO/7", 'S', "move extra"),
    };

    public static void RegisterArcade()
    {
        Build.Prefab("Prefabs/Platforms/ARCADE/BLANK", () => Build.Add<GameRow>("BLANK").gameObject);
        foreach (var row in rows)
        {
            var r = row;
            Build.Prefab(Arcade + r.path, () => Row(r.path, r.layout, r.options));
        }
        Build.Prefab("prefabs/Platforms/POWERS/BOOSTER1", () =>
        {
            GameObject root = Pad("BOOSTER1");
            GameObject pad = Build.Box("Booster", root, new Vector3(0f, 0.05f, 0f), new Vector3(1.7f, 0.1f, 3f));
            pad.GetComponent<Collider>().isTrigger = true;
            PlatformBooster booster = pad.AddComponent<PlatformBooster>();
            booster.powerID = 1;
            booster.boostPart1 = Build.Text("BoostPart1", pad, ">").gameObject;
            booster.boostPart2 = Build.Text("BoostPart2", pad, ">").gameObject;
            return root;
        });
        // RandomUtil.getTierNumber(GAMERULES.POWER_TIERS_JUMP) gives 1 plus the number of thresholds: 1..3.
        for (int tier = 1; tier <= GAMERULES.POWER_TIERS_JUMP.Length + 1; tier++)
        {
            int n = tier;
            Build.Prefab("prefabs/Platforms/POWERS/JUMP" + n, () =>
            {
                GameObject root = Pad("JUMP" + n);
                GameObject pad = Build.Box("Bounce", root, new Vector3(0f, 0.05f, 0f), new Vector3(1.6f, 0.1f, 1.6f));
                pad.GetComponent<Collider>().isTrigger = true;
                pad.AddComponent<PlatformBounce>().powerID = n;
                return root;
            });
        }
        // COIN is loaded by its own path, the others by ITEM_TYPES name (GameRow.buildItem); TIME is never drawn by
        // LevelManager.buildGameRows but buildItem takes it.
        foreach (GAMERULES.ITEM_TYPES type in System.Enum.GetValues(typeof(GAMERULES.ITEM_TYPES)))
        {
            var t = type;
            Build.Prefab("prefabs/ITEMS/" + t, () => Item(t));
        }
    }

    /// <summary>A GameRowPlatform holding a power pad (the code reads the pad's parent's powerList).</summary>
    static GameObject Pad(string name)
    {
        GameRowPlatform platform = Build.Add<GameRowPlatform>(name);
        platform.powerList = new List<int>();
        return platform.gameObject;
    }

    /// <summary>A row layout: GameRowRules, its layout component and its GameRowPart blocks, with spawn markers.</summary>
    static GameObject Row(string path, char layout, string options)
    {
        GameObject root = Build.Obj(path.Replace('/', '_'));
        GameRowRules rules = root.AddComponent<GameRowRules>();
        rules.roundingX = 0.5f;
        rules.randomDirection = options.Contains("dir");
        rules.changeHeight = options.Contains("height");
        rules.changeDepth = options.Contains("depth");
        rules.isDeath = options.Contains("death");
        rules.allowDuplicate = !options.Contains("nodup");
        rules.isRandom = rules.hasPowers = !options.Contains("fixed");
        if (options.Contains("y"))
        {
            rules.randomnessY = 2f;
            rules.snappingPointY = 1f;
        }
        bool move = options.Contains("move");
        bool death = rules.isDeath;
        if (layout == 'S')
        {
            root.AddComponent<GameRowSingle>().platform = Part("Platform", root, 0f, 0f, 2f, move, death);
            Build.Add<GameRowCoinSpawn>("CoinSpawn", root, 0f, 1f, -2.5f).gameObject.AddComponent<Collider>().isTrigger = true;
        }
        else if (layout == 'D')
        {
            GameRowDouble d = root.AddComponent<GameRowDouble>();
            d.leftPlatform = Part("Left", root, -4f, 0f, 2f, move, death);
            d.rightPlatform = Part("Right", root, 4f, 0f, 2f, move, death);
        }
        else
        {
            GameRowDoubleHard h = root.AddComponent<GameRowDoubleHard>();
            // Two stacks of three blocks, 6 apart in z so the ball can weave from one side to the other.
            h.leftPlatform = Part("Left", root, -2.5f, -3f, 5f, false, death);
            h.rightPlatform = Part("Right", root, 2.5f, 3f, 5f, false, death);
            h.leftPlaform2 = Part("Left2", root, -2.5f, -3f, 5f, false, death, 1);
            h.rightPlaform2 = Part("Right2", root, 2.5f, 3f, 5f, false, death, 1);
            h.leftPlaform3 = Part("Left3", root, -2.5f, -3f, 5f, false, death, 2);
            h.rightPlaform3 = Part("Right3", root, 2.5f, 3f, 5f, false, death, 2);
            Build.Add<GameRowPowerSpawn>("PowerSpawn", root, 0f, 1f, 0f).gameObject.AddComponent<Collider>().isTrigger = true;
        }
        if (options.Contains("extra"))
        {
            Part("ExtraLeft", root, -3.5f, -4f, 3f, false, death);
            Part("ExtraRight", root, 3.5f, -4f, 3f, false, death);
        }
        if (options.Contains("fixed"))
        {
            // A fixed line of coins beside the block; buildRow lifts items left at y 0 to 0.2.
            for (int i = 0; i < 3; i++) Item(GAMERULES.ITEM_TYPES.COIN, root, 3f, -2f - 2.8f * i);
        }
        return root;
    }

    /// <summary>A block of the row (a GameRowPart with collider, renderer and emission marker), level levels up a stack.</summary>
    static Transform Part(string name, GameObject row, float x, float z, float width, bool move, bool death, int level = 0)
    {
        GameObject go = Build.Box(name, row, new Vector3(x, 0.75f + 1.5f * level, z), new Vector3(width, 1.5f, 1.5f));
        go.AddComponent<GameRowPart>();
        go.AddComponent<ChangeEmission>();
        if (move) go.AddComponent<PlatformMoving>();
        if (death) go.AddComponent<PlatformDeathRow>();
        return go.transform;
    }

    /// <summary>A pick-up: PowerItem of the type with its graphics, light and particles; a COIN also has a Coin, a
    /// COMBO a label. The TIME light object starts inactive (PowerItem.init activates it).</summary>
    static GameObject Item(GAMERULES.ITEM_TYPES type, GameObject parent = null, float x = 0f, float z = 0f)
    {
        GameObject go = Build.Obj(type.ToString(), parent, x, 0f, z);
        go.AddComponent<Collider>().isTrigger = true;
        PowerItem item = go.AddComponent<PowerItem>();
        item.itemType = type;
        item.itemGraphics = Build.Obj("Graphics", go);
        item.itemGraphics.AddComponent<Renderer>();
        item.itemGraphics.AddComponent<AnimateRotate>();
        item.light = Build.Add<Light>("Light", go);
        item.light.gameObject.SetActive(type != GAMERULES.ITEM_TYPES.TIME);
        item.particleSystem = Build.Add<ParticleSystem>("Particles", go);
        if (type == GAMERULES.ITEM_TYPES.COIN)
        {
            Coin coin = go.AddComponent<Coin>();
            coin.coinGraphics = item.itemGraphics;
            coin.particleSystem = item.particleSystem;
        }
        else if (type == GAMERULES.ITEM_TYPES.COMBO)
        {
            Build.Text("Label", item.itemGraphics, "x2");
        }
        return go;
    }
}
