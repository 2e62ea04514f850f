/*
 * Builds one row of an endless level: it picks a random platform prefab by weighted difficulty,
 * places and reshapes it under this object, and later scatters coins, items and powers over it.
 * LevelManager is shared state. init reads the player sphere from it, getRowDifficulty and
 * buildRow write lastRowDifficulty, lastRow and extraDistanceRows, and Update asks it to remove
 * this row. init must run with createRow and a positive rowID before any build method, because
 * that path runs buildRow, which sets loadedRow and rowRules. setup must run before Update or
 * setRowActive do anything. The spawn helpers return the point (-50, 0, 0) to mean no spot was
 * found.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameRow : MonoBehaviour
{
    //MAIN
    public float rowID;
    public float rowDifficulty;
    public bool isActive = false;
    public bool isFlag = false;
    /// <summary>
    /// Set only by setup; until then Update and setRowActive return at once.
    /// </summary>
    bool inited = false;
    /// <summary>
    /// Makes Update request removeGameRow only once per row; init clears it again.
    /// </summary>
    bool destroyed = false;

    LevelManager manager;
    Transform playerTransform;
    float playerHeight = 0;

    /// <summary>
    /// Renderers that setColor repaints; setup fills this and leaves out death, moving and bounce
    /// platforms.
    /// </summary>
    ArrayList renderers;
    /// <summary>
    /// Colliders that setRowActive switches between solid and trigger; setup fills this and leaves
    /// out colliders on PowerItem objects.
    /// </summary>
    ArrayList colliders;

    GameObject loadedRow;
    GameRowPart[] loadedRowParts;
    GameRowRules rowRules;
    GameObject loadedPower;
    GameRowRules powerRules;

    /// <summary>
    /// Depth along z of the loaded prefab, measured in buildRow; it widens the gap Update waits for
    /// before the row is removed.
    /// </summary>
    float zDistance = 0;

    // Use this for initialization
    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {
        if (!inited)
        {
            return;
        }
        if (destroyed)
        {
            return;
        }
        // Example: with zDistance 6 the row is removed once its z exceeds the player's z by more
        // than 31.
        if (this.gameObject.transform.position.z - (25f + zDistance) > playerTransform.position.z && !destroyed)
        {
            destroyed = true;
            manager.removeGameRow(this);
        }
    }

    public void setRowActive(bool isActive, bool force = false, bool animate = false)
    {
        if (!inited)
        {
            return;
        }
        // An unchanged state is skipped unless force is set, so callers can reapply the collider
        // state.
        if (this.isActive == isActive && !force)
        {
            return;
        }
        this.isActive = isActive;

        for (int i = 0; i < colliders.Count; i++)
        {
            Collider c = colliders[i] as Collider;
            // Inactive rows turn their colliders into triggers, so those colliders no longer
            // physically block the ball.
            c.isTrigger = !isActive;
        }

        float dur = 0;
        if (animate)
        {
            dur = 0.3f;
        }
    }


    public void init(int rowID, bool createRow)
    {
        manager = FindObjectOfType<LevelManager>();
        playerTransform = manager.sphere.transform;
        playerHeight = manager.sphere.GetComponent<Collider>().bounds.extents.y + 0.2f;
        destroyed = false;

        this.rowID = rowID;
        // Rises with rowID in steps set by GAMERULES.rowDifficultyIncrease; the checks below clamp
        // it to at least 1 and at most GAMERULES.rowDifficultyMax.
        rowDifficulty = Mathf.Ceil(rowID / GAMERULES.rowDifficultyIncrease);

        if (rowDifficulty == 0)
        {
            rowDifficulty = 1;
        }
        if (rowDifficulty > GAMERULES.rowDifficultyMax)
        {
            rowDifficulty = GAMERULES.rowDifficultyMax;
        }
        // Rows with rowID 0 or below get no prefab, and without buildRow the fields loadedRow and
        // rowRules stay unset for the build methods.
        if (createRow && rowID > 0)
        {
            buildRow();
        }
    }

    public void setup()
    {
        renderers = new ArrayList();
        colliders = new ArrayList();
        if (GetComponent<Renderer>() != null)
        {
            renderers.Add(GetComponent<Renderer>());
        }
        if (GetComponent<Collider>() != null)
        {
            colliders.Add(GetComponent<Collider>());
        }

        foreach (Transform child in transform)
        {
            if (child.gameObject.GetComponent<PowerItem>() != null)
            {
                continue;
            }
            if (gameObject.GetComponent<Collider>() != null)
            {
                colliders.Add(gameObject.GetComponent<Collider>());
            }

            Renderer[] allRenderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer r in allRenderers)
            {
                // Death, moving and bounce platforms keep their own look and stay out of
                // renderers, so setColor does not repaint them; moving ones get the
                // LEVELS.COLOR_MOVING emission here.
                if (r.gameObject.GetComponent<PlatformDeath>() || r.gameObject.GetComponent<PlatformMoving>() || r.gameObject.GetComponent<PlatformBounce>())
                {
                    //color changes moving
                    if (r.gameObject.GetComponent<PlatformMoving>())
                    {
                        foreach (Material m in r.materials)
                        {
                            Color emCol = LEVELS.COLOR_MOVING;
                            m.SetColor("_EmissionColor", emCol);
                        }
                    }
                    continue;
                }
                renderers.Add(r);

            }

            Collider[] allColliders = GetComponentsInChildren<Collider>();
            foreach (Collider c in allColliders)
            {
                // Colliders on PowerItem objects are left out, so setRowActive does not change
                // them.
                if (c.gameObject.GetComponent<PowerItem>() == null)
                {
                    colliders.Add(c);
                }
            }
        }

        inited = true;
    }

    void setColor(Vector3 colorValues)
    {
        for (int i = 0; i < renderers.Count; i++)
        {
            Renderer r = renderers[i] as Renderer;
            // Reading materials gives the renderer its own material instances, so the colour
            // change stays on this row.
            foreach (Material m in r.materials)
            {
                Color col = new Color();
                col.r = colorValues.x;
                col.g = colorValues.y;
                col.b = colorValues.z;
                col.a = 1;
                m.SetColor("_EmissionColor", col);
            }
        }
    }

    public void buildCoin()
    {
        // Coins come only on random rows that allow powers; rowRules is set by buildRow.
        if (!rowRules.isRandom)
        {
            return;
        }
        if (transform.GetComponentsInChildren<GameRowCoinSpawn>() == null)
        {
            return;
        }
        if (!rowRules.hasPowers)
        {
            return;
        }

        //main spawn
        Vector3 spawn = new Vector3(-50, 0, 0);

        if (transform.GetComponentsInChildren<GameRowCoinSpawn>() != null)
        {
            GameRowCoinSpawn[] spawns = transform.GetComponentsInChildren<GameRowCoinSpawn>();
            ArrayList spawnArray = new ArrayList();
            foreach (GameRowCoinSpawn sp in spawns)
            {
                spawnArray.Add(sp);
            }

            int numToSpawn = rowRules.numCoins;
            if (numToSpawn > spawnArray.Count)
            {
                numToSpawn = spawnArray.Count;
            }

            // Spots are drawn without replacement, but spawn keeps only the last one drawn, so at
            // most one coin is placed. If there are no spots, or numCoins is zero or less, the
            // marker stays and nothing spawns.
            for (int i = 0; i < numToSpawn; i++)
            {
                int index = UnityEngine.Random.Range(0, spawnArray.Count);
                GameRowCoinSpawn spot = spawnArray[index] as GameRowCoinSpawn;
                spawn = new Vector3(spot.transform.position.x, 0, spot.transform.position.z);
                spawnArray.RemoveAt(index);
            }
        }
        else
        {
            spawn = getRandomSpawnPoint(1.0f, true);
        }

        if (spawn.x == -50)
        {
            return;
        }
        spawn.y = 0.2f;
        GameObject item = Instantiate(Resources.Load("prefabs/ITEMS/COIN", typeof(GameObject))) as GameObject;
        // localPosition is set while the object has no parent, so it acts as a world position, and
        // assigning the parent afterwards keeps it.
        item.transform.localPosition = spawn;
        item.transform.parent = transform;
    }

    public void buildItem(GAMERULES.ITEM_TYPES itemType, int itemEffect)
    {
        if (!rowRules.isRandom)
        {
            return;
        }
        // Only the prefab root is checked for a moving or falling platform; such rows get no item.
        if (loadedRow.GetComponent<PlatformMoving>() != null || loadedRow.GetComponent<PlatformFalling>() != null)
        {
            return;
        }
        if (!rowRules.hasPowers)
        {
            return;
        }

        // A radius of 2 keeps the item clear of platform parts, coin and power spawns and walls,
        // with x limited to ±4.4.
        Vector3 spawn = getRandomSpawnPoint(2.0f, false, 4.4f);

        if (spawn.x == -50)
        {
            return;
        }
        spawn.y = 0.5f;

        GameObject item = Instantiate(Resources.Load("prefabs/ITEMS/" + itemType.ToString(), typeof(GameObject))) as GameObject;
        PowerItem p = item.GetComponent<PowerItem>();
        p.itemEffect = itemEffect;

        if (itemType == GAMERULES.ITEM_TYPES.COMBO)
        {
            Text[] ts = item.GetComponentsInChildren<Text>();
            foreach (Text t in ts)
            {
                // A COMBO item shows its multiplier as the effect plus one; for example,
                // itemEffect 2 gives "x3".
                t.text = "x" + (itemEffect + 1);
            }
        }
        // The item's light is on only for effects above 1.
        if (itemEffect > 1)
        {
            p.light.enabled = true;
        }
        else
        {
            p.light.enabled = false;
        }

        item.transform.localPosition = spawn;
        item.transform.parent = transform;
    }

    public void buildPower(GAMERULES.POWER_TYPES powerType, int powerTier)
    {
        if (!rowRules.isRandom)
        {
            return;
        }
        if (loadedRow.GetComponent<PlatformMoving>() != null || loadedRow.GetComponent<PlatformFalling>() != null)
        {
            return;
        }
        if (!rowRules.hasPowers)
        {
            return;
        }

        // JUMP and BOOSTER powers get a narrower x range (±4.1 and ±4.15) than the ±4.5 default;
        // the search radius is 4.5 for every power.
        float powerMaxX = 4.5f;
        if (powerType == GAMERULES.POWER_TYPES.JUMP)
        {
            powerMaxX = 4.1f;
        }
        else if (powerType == GAMERULES.POWER_TYPES.BOOSTER)
        {
            powerMaxX = 4.15f;
        }
        Vector3 spawn = getRandomSpawnPoint(4.5f, false, powerMaxX);
        if (spawn.x == -50)
        {
            return;
        }
        // The prefab name is the enum name followed by the tier, so JUMP at tier 2 loads
        // prefabs/Platforms/POWERS/JUMP2. The instance is kept in loadedPower.
        loadedPower = Instantiate(Resources.Load("prefabs/Platforms/POWERS/" + powerType.ToString() + powerTier, typeof(GameObject))) as GameObject;
        spawn.y = 0;
        loadedPower.transform.localPosition = spawn;
        loadedPower.transform.parent = transform;
    }

    void buildRow()
    {

        int minDistance = 1;
        int lowestDistance = 1;
        int maxDistance = 1;
        // Each difficulty level above 1 raises maxDistance by one, and from the third step on it
        // raises lowestDistance too. Example: rowDifficulty 5 gives lowestDistance 3 and
        // maxDistance 5.
        for (int i = 1; i < rowDifficulty; i++)
        {
            if (i >= 3)
            {
                lowestDistance++;
            }
            maxDistance++;
        }

        bool foundRow = false;

        string rowPrefab = string.Empty;

        // Retries until a prefab is accepted; only a repeat of manager.lastRow on a prefab without
        // allowDuplicate sends the loop round again.
        while (!foundRow){
            int foundDiff = getRowDifficulty();

            // Only medium rows get a random distance. It is drawn from lowestDistance to
            // maxDistance inclusive (the int form of Range excludes the top, hence the +1) and
            // capped at 10. Other rows pass 1 to the layout scripts.
            if (foundDiff == 1) {
                minDistance = UnityEngine.Random.Range(lowestDistance, maxDistance + 1);
                if (minDistance > 10) {
                    minDistance = 10;
                }
            }
			// Prefab counts per folder: easy 1, medium 3, hard 4, combo 7; indices start at 1.
			int activeSize = 0;
			if (foundDiff == 0) {
				activeSize = 1;
			} else if (foundDiff == 1) {
				activeSize = 3;
			} else if (foundDiff == 2) {
				activeSize = 4;
			} else if (foundDiff == 3) {
				activeSize = 7;
			}
			int foundIndex = UnityEngine.Random.Range(1, activeSize + 1);
			int otherIndex = UnityEngine.Random.Range(1, activeSize + 1);

			if (foundDiff == 0) {
				rowPrefab = "prefabs/Platforms/ARCADE/EASY/" + foundIndex;
			} else if (foundDiff == 1) {
				rowPrefab = "prefabs/Platforms/ARCADE/MEDIUM/" + foundIndex;
			} else if (foundDiff == 2) {
				rowPrefab = "prefabs/Platforms/ARCADE/HARD/" + foundIndex;
			} else if (foundDiff == 3) {
				rowPrefab = "prefabs/Platforms/ARCADE/COMBO/" + foundIndex;
			}

            loadedRow = Instantiate(Resources.Load(rowPrefab, typeof(GameObject))) as GameObject;
            // The prefab is parked at y -5 until accepted, then moved onto the row further down.
            loadedRow.transform.position = new Vector3(0, -5, 0);
            rowRules = loadedRow.GetComponent<GameRowRules>();

            // Prefab coins are hidden here; buildCoinRow shows them again.
            if (rowRules.toggleCoins)
            {
                Coin[] coins = loadedRow.GetComponentsInChildren<Coin>();
                foreach (Coin c in coins)
                {
                    c.gameObject.SetActive(false);
                }
            }
            
            // maxZ checks every ordered pair of transforms in the prefab, root included. Whenever
            // a z gap beats the current value, maxZ becomes that gap plus the second transform's z
            // scale. Example: z values 0 and 4 with scale 2 give 6, and the reverse pair no longer
            // beats it.
            Transform[] children = loadedRow.GetComponentsInChildren<Transform>();
            float maxZ = 0;
            for (int i = 0; i < children.Length; i++)
            {
                for (int j = 0; j < children.Length; j++)
                {
                    if (i != j)
                    {
                        Vector2 pos1 = new Vector2(children[i].position.z, 0);
                        Vector2 pos2 = new Vector2(children[j].position.z, 0);
                        float dist = Vector2.Distance(pos1, pos2);
                        if (dist > maxZ)
                        {
                            maxZ = dist + children[j].localScale.z;
                        }
                    }
                }
                
            }
            zDistance = maxZ;
            
            // Half the time the row is mirrored in x: GameRowParts, objects holding one below
            // them, and PowerItems get their x negated.
            if (rowRules.randomDirection)
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    foreach (Transform p in children)
                    {
                        if (p.gameObject.GetComponent<GameRowPart>() || p.gameObject.GetComponentInChildren<GameRowPart>() || p.gameObject.GetComponent<PowerItem>())
                        {
                            p.position = new Vector3(-p.position.x, p.position.y, p.position.z);
                        }
                    }
                }
            }
            

            // All death rows share the name DEATH, so two in a row count as a repeat whichever
            // prefab they came from.
            string rowName = rowPrefab;
            if (rowRules.isDeath)
            {
                rowName = "DEATH";
            }

            if (manager.lastRow == rowName && !rowRules.allowDuplicate)
            {
                // A rejected prefab is replaced on the next pass; getRowDifficulty has already
                // stored its difficulty in the manager.
                Destroy(loadedRow);
            }
            else
            {
                manager.lastRow = rowName;
                // Accepted rows deeper than 35% of the normal row spacing add their depth to the
                // manager's extra spacing.
                if (maxZ > manager.gameRowDistance * 0.35f)
                {
                    manager.extraDistanceRows += maxZ;
                }
                foundRow = true;
                break;
            }
        }

        // On fixed rows, pickups sitting at local y 0 are lifted to 0.2, the height coins get.
        if (!rowRules.isRandom)
        {
            PowerItem[] ps = loadedRow.GetComponentsInChildren<PowerItem>();
            foreach (PowerItem p in ps)
            {
                if (p.gameObject.transform.localPosition.y == 0)
                {
                    p.gameObject.transform.localPosition = new Vector3(p.gameObject.transform.localPosition.x, 0.2f, p.gameObject.transform.localPosition.z);
                }
            }
        }

        // The layout script receives minDistance and the rules; moving platforms then get speed 3
        // and are started.
        if (loadedRow.GetComponent<GameRowSingle>())
        {
            loadedRow.GetComponent<GameRowSingle>().init(minDistance, rowRules);
            if (loadedRow.GetComponent<GameRowSingle>().platform.gameObject.GetComponent<PlatformMoving>())
            {
                PlatformMoving moving = loadedRow.GetComponent<GameRowSingle>().platform.gameObject.GetComponent<PlatformMoving>();
                moving.moveSpeed = 3.0f;
                moving.init(true);
            }
        }
        else if (loadedRow.GetComponent<GameRowDouble>())
        {
            loadedRow.GetComponent<GameRowDouble>().init(minDistance, rowRules);
            if (loadedRow.GetComponent<GameRowDouble>().leftPlatform.gameObject.GetComponent<PlatformMoving>())
            {
				
				// Both moving platforms shift by the same random amount in opposite x directions:
				// the left by +randfactor, the right by -randfactor, with the right one also
				// reversed.
				float randfactor = UnityEngine.Random.Range(-2.0f, 2.0f);
                
                float moveSp = 3.0f;

                PlatformMoving left = loadedRow.GetComponent<GameRowDouble>().leftPlatform.gameObject.GetComponent<PlatformMoving>();
                left.moveSpeed = moveSp;
                left.transform.position = new Vector3(left.gameObject.transform.position.x+randfactor, left.gameObject.transform.position.y, left.gameObject.transform.position.z);
                left.randomized = false;
                left.init(false);

                PlatformMoving right = loadedRow.GetComponent<GameRowDouble>().rightPlatform.gameObject.GetComponent<PlatformMoving>();
                right.moveSpeed = moveSp;
                right.transform.position = new Vector3(right.gameObject.transform.position.x-randfactor, right.gameObject.transform.position.y, right.gameObject.transform.position.z);
                right.reverse = true;
                right.init(true);
            }
        }
        else if (loadedRow.GetComponent<GameRowDoubleHard>())
        {
            loadedRow.GetComponent<GameRowDoubleHard>().init(minDistance, rowRules);
        }

        loadedRowParts = loadedRow.GetComponentsInChildren<GameRowPart>();

        loadedRow.transform.parent = transform;
        // x keeps any mirroring, y moves from the parking height to 0, and z is taken from this
        // row.
        loadedRow.transform.position = new Vector3(loadedRow.transform.position.x, 0, transform.position.z);

        bool changeHeight = rowRules.changeHeight;
        float randomHeight = 0;
        // Each part grows 3 in y scale and is raised by half that, 1.5.
        if (changeHeight)
        {
            randomHeight = 3.0f;
            foreach (GameRowPart child in loadedRowParts)
            {
                Transform t = child.gameObject.transform;
                t.localScale = new Vector3(t.localScale.x, t.localScale.y + randomHeight, t.localScale.z);
                t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y + (randomHeight / 2), t.localPosition.z);
            }
        }

        bool changeDepth = rowRules.changeDepth;
        float randomDepth = 0;
        // One random depth from 0 to 2.5 is added to the z scale of every part alike.
        if (changeDepth)
        {
			randomDepth = UnityEngine.Random.Range(0, 2.5f);
			foreach (GameRowPart child in loadedRowParts){
                Transform t = child.gameObject.transform;
                t.localScale = new Vector3(t.localScale.x, t.localScale.y, t.localScale.z + randomDepth);
            }
        }

    }

    public int getRowDifficulty()
    {
        bool foundDif = false;
        int foundDiff = 0;
        while (!foundDif)
        {
            // Roll ranges: 0-119 is combo (1.2%), 120-399 hard (2.8%), 400-7499 main as 0 (71%),
            // and 7500-9999 side as 1 (25%).
            int difficultyRoll = UnityEngine.Random.Range(0, 10000);
            if (difficultyRoll < 120)
            {
                //combos
                foundDiff = 3;
            }
            else if (difficultyRoll < 400)
            {
                //hards
                foundDiff = 2;
            }
            else if (difficultyRoll < 7500)
            {
                //mains
                foundDiff = 0;
            }
            else
            {
                //sides
                foundDiff = 1;
            }


            //easy start
            if (rowID == 1)
            {
                // Row 1 is always easy.
                foundDiff = 0;
            }

            // A hard right after a hard, or a combo right after a combo, is rerolled; every other
            // result is accepted.
            if ((manager.lastRowDifficulty == 2 && foundDiff == 2) || (manager.lastRowDifficulty == 3 && foundDiff == 3))
            {

            }
            else
            {
                foundDif = true;
                break;
            }
        }
        // Stored so the next row's roll can avoid a repeat, even if buildRow later rejects this
        // prefab.
        manager.lastRowDifficulty = foundDiff;
        return foundDiff;
    }

    public void buildCoinRow(int numCoins = 3)
    {
        // Fixed rows get coins only if their prefab carries toggleable coins.
        if (!rowRules.isRandom && !rowRules.toggleCoins)
        {
            return;
        }

        if (rowRules.toggleCoins)
        {
            // Passing true also finds the coins that buildRow deactivated.
            Coin[] coins = transform.GetComponentsInChildren<Coin>(true);
            foreach (Coin c in coins)
            {
                c.gameObject.SetActive(true);
            }
            return;
        }
        int rand = UnityEngine.Random.Range(0, 1000);
        int typeChoice = 0;

        bool reverseLine = UnityEngine.Random.Range(0, 2) == 0;

        ArrayList foundCoins = new ArrayList();
        // Patterns: 60% is a straight line along z keeping numCoins, 24% a diagonal of 3, and 16%
        // a zigzag of 4.
        if (rand < 600)
        {
            typeChoice = 0;
        }
        else if (rand < 840)
        {
            typeChoice = 1;
            numCoins = 3;
        }
        else if (rand < 1000)
        {
            typeChoice = 2;
            numCoins = 4;
        }

        float maxGoldSpawnX = 4.5f;
        float marginBetweenX = 5;
        float distBetweenZ = 14;


        // Coins sit 2.8 apart in z, and diagonals step 1 in x. startZ begins 7 before the row's z
        // plus a whole-number jitter from -3 to 2, since the int form of Range excludes 3.
        float splitZ = distBetweenZ / 5;
        float splitXbetween = marginBetweenX / 5;
        float startX = -(marginBetweenX / 2);
        float startZ = -(distBetweenZ / 2) + transform.position.z + UnityEngine.Random.Range(-3, 3);
        bool bToggler = false;

        Vector3 foundPos = Vector3.zero;

        // Start x per pattern: straight lines snap to a 0.5 grid. Diagonals keep 2.5 of room on
        // the side they move toward, so 3 coins spanning 2 stay inside ±4.5. Zigzags start at most
        // 4.5 × 0.62 = 2.79, so the +1.75 column ends near 4.5.
        if (typeChoice == 0)
        {
            startX = UnityEngine.Random.Range(-maxGoldSpawnX, maxGoldSpawnX);
            // Example: 2.37 / 0.5 = 4.74, which rounds to 5, giving 2.5.
            startX = Mathf.Round(startX / 0.5f) * 0.5f;
        }
        else if (typeChoice == 1)
        {
            //horizontal line
            if (reverseLine)
            {
                startX = UnityEngine.Random.Range(-maxGoldSpawnX + 2.5f, maxGoldSpawnX);
            }
            else
            {
                startX = UnityEngine.Random.Range(-maxGoldSpawnX, maxGoldSpawnX - 2.5f);
            }
        }
        else if (typeChoice == 2)
        {
            //crooked
            startX = UnityEngine.Random.Range(-maxGoldSpawnX, maxGoldSpawnX * 0.62f);
        }


        float curX = startX;
        float curZ = startZ;
        for (int i = 0; i < numCoins; i++)
        {
            if (i != 0)
            {
                if (typeChoice == 0)
                {
                    curZ += splitZ;
                }
                else if (typeChoice == 1)
                {
                    if (reverseLine)
                    {
                        curX -= splitXbetween;
                    }
                    else
                    {
                        curX += splitXbetween;
                    }
                    curZ += splitZ;
                }
                else if (typeChoice == 2)
                {
                    // bToggler flips after every coin, so coins 2 and 4 sit 1.75 right of startX
                    // and coin 3 goes back to startX.
                    if (bToggler)
                    {
                        curX = startX + (splitXbetween * 1.75f);
                    }
                    else
                    {
                        curX = startX;
                    }
                    curZ += splitZ;
                }
            }
            bToggler = !bToggler;

            foundPos = new Vector3(curX, 0.2f, curZ);

            // Coins within 1.3 of a platform part are raised from 0.2 to 1.0.
            if (checkCollision(foundPos, 1.3f))
            {
                foundPos.y = 1.0f;
            }

            GameObject coin = Instantiate(Resources.Load("prefabs/ITEMS/COIN", typeof(GameObject))) as GameObject;
            coin.transform.position = foundPos;
            coin.transform.parent = transform;
            foundCoins.Add(coin.transform);
        }

    }

    public void buildAllCoins() {
    }

    /// <summary>
    /// True when any collider in the sphere belongs to a GameRowPart or has one beneath it.
    /// </summary>
    bool checkCollision(Vector3 pt, float size)
    {
        Collider[] colls = Physics.OverlapSphere(pt, size);

        bool foundRow = false;

        foreach (Collider c in colls)
        {
            if (c.gameObject.GetComponent<GameRowPart>() || c.gameObject.GetComponentInChildren<GameRowPart>())
            {
                foundRow = true;
            }
        }
        return foundRow;
    }

    /// <summary>
    /// Samples up to 1001 random points within ±maxX in x and ±6.25 around the row's world z. It
    /// returns the first point whose sphere of radius size touches no platform part and, unless
    /// ignoreCollision is set, no coin spawn, power spawn or wall. On failure it returns (-50, 0,
    /// 0).
    /// </summary>
    public Vector3 getRandomSpawnPoint(float size, bool ignoreCollision = false, float maxX = 4.5f)
    {
        Vector3 foundPos = new Vector3(-50, 0, 0);

        int count = 0;
        bool foundPoint = false;
        Vector3 testPoint = new Vector3();
        while (!foundPoint)
        {
            float randX = UnityEngine.Random.Range(-maxX, maxX);
            float randZ = UnityEngine.Random.Range(-6.25f, 6.25f);
            testPoint = new Vector3(randX, 0, transform.position.z + randZ);
            Collider[] colls = Physics.OverlapSphere(testPoint, size);
            bool pointFailed = false;
            foreach (Collider c in colls)
            {
                if (c.gameObject.GetComponent<GameRowPart>())
                {
                    pointFailed = true;
                }
                if (!ignoreCollision && (c.gameObject.GetComponent<GameRowCoinSpawn>() || c.gameObject.GetComponent<GameRowPowerSpawn>() || c.gameObject.GetComponent<WallCollider>()))
                {
                    pointFailed = true;
                }
            }
            if (!pointFailed)
            {
                foundPoint = true;
                break;
            }
            // With ignoreCollision a blocked first sample is taken anyway at y 1, so the search
            // never goes past one try.
            if (ignoreCollision)
            {
                testPoint.y = 1;
                foundPoint = true;
            }
            count++;
            if (count > 1000)
            {
                break;
            }
        }


        if (foundPoint)
        {
            foundPos = testPoint;
        }
        else
        {
            log.a("NO PT FOUND");
        }

        return foundPos;
    }
}
