/*
 * Drives arcade runs frame by frame through Host, each on a fresh profile and a fixed random seed
 * so that layouts and rolls repeat. The first tests check a whole run and row generation, and the
 * roll tests count the outcomes of 10000 draws against bands set by the thresholds. The power-up
 * tests start a drag-controlled run with Drag, keep the track harmless with Run, and put a prefab
 * a set distance ahead of the ball with Ahead or Block. Ahead means lower z, since the ball
 * travels toward negative z.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArcadeTests
{
    const string Booster = "prefabs/Platforms/POWERS/BOOSTER1";

    [Fact]
    public void ArcadeRunFromStartToGameOverCountsTheScoreAndSavesTheHighscore()
    {
        Profile.Fresh();
        // The seed fixes the rows that are built, so the run and its score repeat.
        Random.InitState(1);
        Host.Start("ARCADE");
        Host.Run("tilt=-1"); // ends the tilt tutorial and steers to the right edge, into a block
        LevelManager m = LevelManager.instance;
        // The run gets at most 1000 frames, and the loop stops on the frame the run ends.
        for (int i = 0; i < 1000 && !m.isGameOver; i++) Host.Frames(1);

        Assert.True(m.isGameOver && m.score > 0);
        // The score is the distance covered in units of 3, rounded: at z = -31 it is round(10.33)
        // = 10.
        Assert.Equal(Mathf.Round(-m.sphere.transform.position.z / 3f), m.score);
        Assert.Equal(m.score + "", m.UI_game.timer.text);
        Assert.Equal("GAME OVER", m.UI_game.gameOverArea.GetComponent<Text>().text);
        Assert.True(m.UI_game.retryBtn.gameObject.activeInHierarchy && m.UI_game.charactersBtn.gameObject.activeInHierarchy);
        Assert.True(Profile.Until(() => GameManager.playerData.dailyBest == m.score)); // the result reached the service
        // Clearing inited and playerData makes init read the saved profile again, so the highscore
        // is checked as stored.
        GameManager.inited = false; GameManager.playerData = null; GameManager.init();
        Assert.Equal(m.score, GameManager.playerData.highscore);

        Host.Run("click=RetryBtn");
        // Retry resets the run in place: no game over, the timer back at 0, and 20 GameRow
        // objects.
        Assert.True(!m.isGameOver && m.UI_game.timer.text == "0" && Object.FindObjectsOfType<GameRow>().Length == 20);
        Host.Frames(75); // a tilt player starts 1.25 s after the retry
        Assert.True(m.gameStarted && m.sphere.transform.position.z < 0f);
        Host.Run("click=CloseBtn");
        Assert.Equal("Menu", Engine.activeScene);
    }

    [Fact]
    public void RowsFollowTheDifficultyOddsNeverRepeatHardOrComboAndStayBareUpToRow7()
    {
        Profile.Fresh();
        Random.InitState(14);
        Host.Start("ARCADE");
        LevelManager m = LevelManager.instance;
        var rows = Object.FindObjectsOfType<GameRow>().Where(r => r.rowID > 0).ToList();
        // Rows 1 to 7 have exactly one child each, so nothing is added to them; some later row
        // must hold an item or a platform.
        Assert.All(rows.Where(r => r.rowID <= 7), r => Assert.Single(r.transform.Cast<Transform>()));
        Assert.Contains(rows, r => r.GetComponentInChildren<PowerItem>() || r.GetComponentInChildren<GameRowPlatform>());

        GameRow row = rows.First(r => r.rowID == 5);
        // lastRowDifficulty is reset before every roll so that the no-repeat rule never blocks a
        // result; counts are indexed by difficulty 0 to 3.
        int[] counts = Rolls(() => { m.lastRowDifficulty = -1; return row.getRowDifficulty(); }, 4);
        Assert.InRange(counts[0], 6900, 7300); // easy 7100 of 10000
        Assert.InRange(counts[1], 2300, 2700); // medium 2500
        Assert.InRange(counts[2], 200, 360);   // hard 280
        Assert.InRange(counts[3], 70, 170);    // combo 120
        // With the last row set to hard (2) or combo (3), that same difficulty comes up 0 times in
        // 10000 rolls.
        for (int last = 2; last <= 3; last++)
            Assert.Equal(0, Rolls(() => { m.lastRowDifficulty = last; return row.getRowDifficulty(); }, 4)[last]);
        GameRow first = rows.First(r => r.rowID == 1);
        // Row 1 gives easy (0) on all 10000 rolls.
        Assert.Equal(10000, Rolls(first.getRowDifficulty, 4)[0]);

        m.lastRowDifficulty = -1;
        m.buildGameRows(100);
        // The kind is the part of the rules object's name before the first underscore, such as
        // EASY.
        string[] kinds = Object.FindObjectsOfType<GameRow>().Where(r => r.rowID > 0).OrderBy(r => r.rowID)
            .Select(r => r.GetComponentInChildren<GameRowRules>().name.Split('_')[0]).ToArray();
        Assert.Equal("EASY", kinds[0]);
        Assert.Contains("HARD", kinds);
        // Index i is the row at position i + 1 in rowID order, which is the number the failure
        // message reports.
        for (int i = 1; i < kinds.Length; i++)
            Assert.False(kinds[i] == kinds[i - 1] && (kinds[i] == "HARD" || kinds[i] == "COMBO"), "row " + (i + 1));

        // A double row's random z offset moves its two sides in opposite directions.
        var shifted = Object.FindObjectsOfType<GameRowDouble>().Where(d => d.GetComponent<GameRowRules>().randomnessY != 0).ToList();
        Assert.Contains(shifted, d => d.leftPlatform.localPosition.z != 0f);
        Assert.All(shifted, d => Assert.Equal(-d.leftPlatform.localPosition.z, d.rightPlatform.localPosition.z));
        // A fixed layout's own items, left at ground level, are lifted to 0.2 like random coins.
        PowerItem[] fixedItems = Object.FindObjectsOfType<GameRowRules>().Where(r => !r.isRandom).SelectMany(r => r.GetComponentsInChildren<PowerItem>()).ToArray();
        Assert.NotEmpty(fixedItems);
        Assert.All(fixedItems, p => Assert.Equal(0.2f, p.transform.localPosition.y));
    }

    [Fact]
    public void PowerTypesAndTiersAreRolledByTheirThresholds()
    {
        Random.InitState(3);
        // Index 0 stays empty because the types start at 1; the thresholds give expected shares of
        // 10000 - 5000 = 5000, 5000 - 1250 = 3750 and 1250.
        int[] types = Rolls(() => (int)GAMERULES.getPowerType(), 4); // BOOSTER, ITEM, JUMP from 1
        Assert.InRange(types[1], 4800, 5200); // thresholds 5000 and 1250 of 10000
        Assert.InRange(types[2], 3550, 3950);
        Assert.InRange(types[3], 1100, 1400);
        // Thresholds 2500 and 750 give jump tiers 1 to 3 about 7500, 1750 and 750 of 10000.
        int[] jump = Rolls(() => RandomUtil.getTierNumber(GAMERULES.POWER_TIERS_JUMP), 4);
        Assert.InRange(jump[1], 7300, 7700); // thresholds 2500 and 750
        Assert.InRange(jump[2], 1550, 1950);
        Assert.InRange(jump[3], 620, 880);
        int[] combo = Rolls(() => RandomUtil.getTierNumber(GAMERULES.POWER_TIERS_COMBO), 3);
        Assert.InRange(combo[2], 2300, 2700);
    }

    /// <summary>How often each value came out of 10000 rolls.</summary>
    static int[] Rolls(System.Func<int> roll, int size)
    {
        var counts = new int[size];
        // A roll outside 0 to size - 1 throws IndexOutOfRangeException and fails the test.
        for (int i = 0; i < 10000; i++) counts[roll()]++;
        return counts;
    }

    [Fact]
    public void ThreeBoostsMakeOneAmmoTheFirstWaitsForASwipeUpWhoseBulletBreaksABlock()
    {
        LevelManager m = Drag();
        Player p = m.playerClass;
        for (int i = 1; i <= 3; i++)
        {
            Ahead(Booster, 3f);
            Run(10);
            // ammo counts whole sets of three boosts and ammoProgress holds the rest: i = 1 gives
            // (0, 1), i = 2 gives (0, 2) and i = 3 gives (1, 0).
            Assert.Equal((i / 3, i % 3f), (p.ammo, p.ammoProgress));
        }
        Assert.True(m.gamePaused && m.UI_game.tutorialFire.activeSelf);
        float z = m.sphere.transform.position.z;
        Run(60);
        // While the game is paused for the fire tutorial, 60 frames leave the ball at the same z.
        Assert.Equal(z, m.sphere.transform.position.z);
        GameRowPart block = Block(20f);
        // A press, a move from y 300 to y 500 and a release make the swipe that fires the only
        // ammo.
        Host.Run("press=540,300");
        Host.Run("move=540,500");
        Host.Run("release");
        Assert.False(m.gamePaused || m.UI_game.tutorialFire.activeSelf || p.ammo > 0);
        Assert.True(GameManager.playerData.tutorial2Completed);
        Run(25);
        Assert.True(block.isHit && !m.isGameOver);

        UpKey(); // the up key fires too, but there is no ammo left
        Assert.Contains(AudioManager.instance.soundSources, s => s.volume == 0.75f); // NO_AMMO
        // With no ammo left, the ammo bar background is expected at alpha 0.3.
        Assert.Equal(0.3f, m.UI_game.ammoBar.bgPanel.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void AShieldTurnsAHitIntoABreakUntilItExpires()
    {
        LevelManager m = Drag();
        Ahead("prefabs/ITEMS/SHIELD", 3f, 0.5f);
        Run(10);
        Assert.True(m.playerClass.powerShield);
        GameRowPart block = Block(5f);
        Run(15);
        // While the shield is on, the ball breaks the block and the run goes on.
        Assert.True(block.isHit && !m.isGameOver);

        Run(250); // a shield lasts 5 s
        Assert.False(m.playerClass.powerShield || m.sphereClass.isInvincible);
        block = Block(5f);
        Run(15);
        // Once the shield expires, the same kind of block stays whole and ends the run.
        Assert.True(!block.isHit && m.isGameOver);
    }

    [Fact]
    public void AComboMultipliesTheScoreGainedWhileItLasts()
    {
        LevelManager m = Drag();
        // itemEffect is set to 1 on the placed combo before pickup; the test expects it to show
        // x2.
        Ahead("prefabs/ITEMS/COMBO", 3f, 0.5f).GetComponent<PowerItem>().itemEffect = 1;
        Run(20);
        Assert.Equal("x2", m.UI_game.comboText.text);
        float score = m.score, combo = m.scoreCombo;
        Run(100);
        // Over 100 frames scoreCombo grows by twice the score gained, compared to 2 decimals.
        Assert.Equal(2f * (m.score - score), m.scoreCombo - combo, 2);

        Run(400); // a combo lasts 10 s
        Assert.Equal("x1", m.UI_game.comboText.text);
        combo = m.scoreCombo;
        Run(50);
        Assert.Equal(combo, m.scoreCombo);

        Block(5f);
        Run(15);
        // The final score is the rounded distance score plus the combo bonus, rounded again: 40
        // plus 12.6 gives 53.
        Assert.Equal(Mathf.Round(Mathf.Round(-m.sphere.transform.position.z / 3f) + combo), m.score);
    }

    /// <summary>A fresh profile with drag controls and an arcade run started by a press.</summary>
    static LevelManager Drag()
    {
        // Seed 4, then the Setup scene's drag button chooses drag controls before the arcade scene
        // starts.
        Profile.Fresh();
        Random.InitState(4);
        Host.Start("Setup");
        Host.Run("click=setupDragBtn");
        Host.Start("ARCADE");
        Host.Frames(20);
        Host.Run("press=540,500");
        Host.Run("release");
        return LevelManager.instance;
    }

    /// <summary>Plays frames with the track's own rows passable and bare, so only what a test puts ahead meets the ball.</summary>
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // The clearing is redone before every frame, so it also covers rows that appear during
            // the run. Children without GameRowRules are destroyed, and the parts of rule layouts
            // lose their colliders. Objects from Ahead are not children of a GameRow, so they stay
            // solid.
            foreach (GameRow row in Object.FindObjectsOfType<GameRow>())
                foreach (Transform c in row.transform)
                    if (!c.GetComponent<GameRowRules>()) Object.Destroy(c.gameObject);
                    else foreach (GameRowPart part in c.GetComponentsInChildren<GameRowPart>()) part.GetComponent<Collider>().enabled = false;
            Host.Frames(1);
        }
    }

    static GameObject Ahead(string path, float distance, float y = 0f)
    {
        var go = (GameObject)Object.Instantiate(Resources.Load(path, typeof(GameObject)));
        Vector3 ball = LevelManager.instance.sphere.transform.position;
        // The object gets the ball's x and a z lower by distance, which puts it ahead of the ball;
        // y defaults to 0.
        go.transform.position = new Vector3(ball.x, y, ball.z - distance);
        return go;
    }

    static GameRowPart Block(float distance)
    {
        return Ahead("prefabs/Platforms/ARCADE/EASY/1", distance).GetComponentInChildren<GameRowPart>();
    }

    /// <summary>
    /// The up key is held for exactly one frame.
    /// </summary>
    static void UpKey() { Input.keys.Add(KeyCode.UpArrow); Host.Frames(1); Input.keys.Clear(); }
}
