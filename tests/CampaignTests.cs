/*
 * Tests the level select screen and campaign races. Race seeds the saved progress of a level on a
 * fresh profile, starts it with tilt controls, tilts left and plays 800 frames, which these tests
 * expect to finish the race. The asserts then read the saved LevelProgress and the result screen's
 * objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CampaignTests
{
    static LevelManager Manager => Object.FindObjectOfType<LevelManager>();

    static bool Active(string name) => GameObject.Find(name) != null;

    /// <summary>A fresh profile (tilt controls) races level n: the tilt tutorial, a tilt to the left, then frames to the finish.</summary>
    static void Race(int level, int bestPosition = 4, float bestTime = -1f)
    {
        Profile.Fresh();
        GameManager.init();
        // The saved progress is set before the level starts, so the race result is compared
        // against these values.
        LevelProgress saved = GameManager.LoadLevelProgress("A" + level);
        saved.bestPosition = bestPosition;
        saved.result = bestTime;
        Host.Start("L_" + level);
        Host.Run("tilt=-1");
        Host.Frames(800);
    }

    [Fact]
    public void LevelSelectUnlocksFromSavedProgressAndATapLoadsTheLevel()
    {
        Profile.Fresh();
        GameManager.init();
        LevelProgress first = GameManager.LoadLevelProgress("A1");
        first.completed = true;
        first.numStars = 2;
        GameManager.Save();
        Host.Start("LevelSelect");

        LevelButton[] buttons = Enumerable.Range(1, 10).Select(i => GameObject.Find("LevelButton" + i).GetComponent<LevelButton>()).ToArray();
        // With level 1 completed, buttons 1 and 2 are unlocked and button 3 is not.
        Assert.Equal(new[] { true, true, false }, buttons.Take(3).Select(b => b.isUnlocked));
        Assert.Equal(2, buttons[0].numStars);
        Assert.Equal(new Color(38 / 255f, 215 / 255f, 119 / 255f), buttons[0].panel.GetComponent<Image>().color);

        Host.Run("click=LevelButton3");
        // Clicking locked level 3 keeps the level select scene.
        Assert.Equal("LevelSelect", Engine.activeScene);
        Host.Run("click=LevelButton2");
        Assert.Equal("Scenes/Levels/AREA_1/L_2", Engine.activeScene);
        Assert.Equal(1, GameManager.playerData.lastAreaPlayed);
    }

    [Fact]
    public void ARaceWonSavesStarsCoinsBestTimeAndPosition()
    {
        Race(1);

        LevelProgress progress = GameManager.playerData.getLevelProgress("A1");
        Assert.True(Manager.isGameOver);
        Assert.Equal("1ST", GameObject.Find("Timer").GetComponent<Text>().text);
        Assert.Equal((1, 3, true), (progress.bestPosition, progress.numStars, progress.completed));
        Assert.Equal(10, GameManager.playerData.numCoins);
        Assert.InRange(progress.result, 1f, 60f);
        Assert.True(GameManager.playerData.tutorialCompleted);
        Assert.True(Active("NextLvlBtn"));
    }

    [Fact]
    public void OnlyNewStarStepsPayCoinsAndOnlyAFasterTimeReplacesTheBest()
    {
        Race(2, bestPosition: 3, bestTime: 99f);
        LevelProgress progress = GameManager.playerData.getLevelProgress("A2");
        // From a saved position of 3 the win pays 6 coins, where a first win from position 4 on
        // level 1 pays 10.
        Assert.Equal(2 + 4, GameManager.playerData.numCoins);
        Assert.Equal(3, progress.numStars);
        Assert.InRange(progress.result, 1f, 60f);

        // The best time is set one second below this run, so the retry is expected not to beat it.
        float best = progress.result - 1f;
        GameManager.currentLevelProgress.result = best;
        Host.Run("click=RetryBtn");
        Assert.False(Manager.isGameOver || Manager.gameStarted);
        Host.Frames(800);
        Assert.True(Manager.isGameOver);
        // The second win adds no coins and keeps that best time.
        Assert.Equal(6, GameManager.playerData.numCoins);
        Assert.Equal(best, GameManager.playerData.getLevelProgress("A2").result);
    }

    [Fact]
    public void TheLastLevelHasNoNextLevelButton()
    {
        Race(10);
        Assert.Equal(1, GameManager.playerData.getLevelProgress("A10").bestPosition);
        // A win on level 10 records first place but shows no NextLvlBtn.
        Assert.False(Active("NextLvlBtn"));
    }
}
