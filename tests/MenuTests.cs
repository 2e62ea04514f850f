/*
 * Tests the character shop, scene exits, and the profile and setup screens, each on a fresh
 * profile. Host clicks, taps and types on objects by name, Active checks whether an object is
 * found by name, and Reload reads the saved player again as a new start would, so any check after
 * Reload shows what reached the save.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static bool Active(string name) => GameObject.Find(name) != null;

    /// <summary>The saved player as the next start reads it.</summary>
    static PlayerData Reload()
    {
        // Clearing both makes init load the saved player again.
        GameManager.inited = false;
        GameManager.playerData = null;
        GameManager.init();
        return GameManager.playerData;
    }

    static void CharacterSelect(int coins)
    {
        Profile.Fresh();
        GameManager.init();
        GameManager.playerData.numCoins = coins;
        GameManager.Save();
        // Character select is opened from the menu state; ExitReturnsWhereThePlayerCameFrom
        // changes the state afterwards.
        GameManager.GAME_STATE = GameManager.GameStates.MENU;
        Host.Start("CharacterSelect");
    }

    /// <summary>
    /// The price is read from the scene's CHAR object with that id.
    /// </summary>
    static int Cost(int id) => GameObject.Find("CHAR" + id).GetComponent<Ball>().character.characterCost;

    [Fact]
    public void BuyingACharacterWithEnoughCoinsTakesThemUnlocksSelectsAndSaves()
    {
        CharacterSelect(100);
        Assert.Equal(4, Object.FindObjectsOfType<CharacterSelectItem>().Length);
        Assert.True(GameObject.Find("CHAR1").GetComponent<CharacterSelectItem>().selected);
        Assert.Equal(1, AudioManager.instance.currentTrackID);
        Assert.True(AudioManager.instance.musicSource.isPlaying);

        Host.Run("tap=CharacterSelectButton3");
        // Tapping a locked character asks to confirm its price.
        Assert.Equal("UNLOCK CHARACTER FOR " + Cost(3) + " COINS", GameObject.Find("confirmMessage").GetComponent<UnityEngine.UI.Text>().text);
        // A tap while the box is open opens no second box, and the confirm still buys character 3.
        Host.Run("tap=CharacterSelectButton2");
        Assert.Single(Object.FindObjectsOfType<ConfirmBox>());
        Host.Run("click=confirmBtn");

        Assert.False(Active("ConfirmBox"));
        Assert.Equal("" + (100 - Cost(3)), GameObject.Find("coinText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(GameObject.Find("CHAR3").GetComponent<CharacterSelectItem>().selected);
        Assert.Equal(3, AudioManager.instance.currentTrackID);
        // The bought character loses its select and price markers, while character 1 keeps its
        // select marker.
        Assert.False(Active("select3") || Active("price3"));
        Assert.True(Active("select1"));
        PlayerData saved = Reload();
        Assert.Equal((100 - Cost(3), 3), (saved.numCoins, saved.playerCharacter));
        Assert.Equal(new[] { 1, 3 }, saved.unlockedCharacters);
    }

    [Fact]
    public void CancellingOrTooFewCoinsChangesNothingAndTheCoinIconPulses()
    {
        CharacterSelect(0);
        // The coins equal character 2's price, so cancelling must keep them; character 3 has to
        // cost more for its tap to find too few.
        GameManager.playerData.numCoins = Cost(2);
        Host.Run("tap=CharacterSelectButton2");
        Host.Run("click=cancelBtn");
        Assert.False(Active("ConfirmBox"));

        Transform coin = GameObject.Find("coinImage").transform;
        Host.Run("tap=CharacterSelectButton3");
        Assert.False(Active("ConfirmBox"));
        Host.Frames(10);
        // The coin icon pulses: above 1.3 after 10 frames, and back to 1 within three decimals 40
        // frames later.
        Assert.True(coin.localScale.x > 1.3f);
        Host.Frames(40);
        Assert.Equal(1f, coin.localScale.x, 3);

        PlayerData player = GameManager.playerData;
        Assert.Equal((Cost(2), 1), (player.numCoins, player.playerCharacter));
        Assert.Equal(new[] { 1 }, player.unlockedCharacters);
    }

    [Theory]
    [InlineData(GameManager.GameStates.ARCADE, "ARCADE")]
    [InlineData(GameManager.GameStates.CAMPAIGN, "Scenes/Levels/AREA_1/L_3")]
    [InlineData(GameManager.GameStates.MENU, "Menu")]
    public void ExitReturnsWhereThePlayerCameFrom(GameManager.GameStates state, string scene)
    {
        CharacterSelect(0);
        GameManager.GAME_STATE = state;
        // setupLevel("A3") sets the level, so the campaign case exits to level 3 of area 1.
        GameManager.setupLevel("A3");
        Host.Run("click=exitBtn");
        Assert.Equal(scene, Engine.activeScene);
    }

    [Fact]
    public void SettingsAreSavedTheNameUpperCasedAndAControlChangeResetsTheTutorial()
    {
        Profile.Fresh();
        Host.Start("Profile");
        ProfileBox box = Object.FindObjectOfType<ProfileBox>();
        string oldName = GameManager.playerData.playerName;
        // The main UI stays hidden while the profile box is open and comes back on exit.
        Assert.False(Active("UI"));
        Assert.Equal(oldName.ToUpper(), box.nameField.text);
        GameManager.playerData.tutorialCompleted = true;

        Host.Run("click=vibrationsBtn");
        Assert.False(box.vibrationBox.checkMark.activeSelf);
        Host.Run("click=musicBtn");
        Assert.False(box.musicBox.checkMark.activeSelf || AudioManager.instance.musicSource.isPlaying);
        Host.Run("click=musicBtn");
        Assert.True(box.musicBox.checkMark.activeSelf && AudioManager.instance.musicSource.isPlaying);
        // An empty name is refused and the field goes back to the old name.
        Host.Run("type=nameField:");
        Assert.Equal(oldName, box.nameField.text);
        Host.Run("type=nameField:speedy");
        // One tiltBtn click leaves tilt controls, which also clears tutorialCompleted.
        Host.Run("click=tiltBtn");
        Host.Run("click=profileExitBtn");

        Assert.True(Active("UI"));
        Assert.False(Active("ProfileBox"));
        PlayerData saved = Reload();
        // The name is saved upper-cased, and music clicked twice ends unmuted.
        Assert.Equal(("SPEEDY", false, false, false), (saved.playerName, saved.vibrate, saved.musicMuted, saved.tiltControls));
        Assert.False(saved.tutorialCompleted);
    }

    [Fact]
    public void AnUnchangedControlSchemeKeepsTheTutorial()
    {
        Profile.Fresh();
        Host.Start("Profile");
        GameManager.playerData.tutorialCompleted = true;
        // Two clicks return to the scheme it started with, so the tutorial stays completed.
        Host.Run("click=tiltBtn");
        Host.Run("click=tiltBtn");
        Host.Run("click=profileExitBtn");
        Assert.True(GameManager.playerData.tutorialCompleted);
    }

    [Fact]
    public void TheSetupChoiceIsSavedAndTheBoxCloses()
    {
        Profile.Fresh();
        Host.Start("Setup");
        Assert.False(Active("UI"));
        Host.Run("click=setupDragBtn");
        Assert.True(Active("UI"));
        Assert.False(Active("SetupBox"));
        PlayerData saved = Reload();
        // Choosing drag marks setup as done and saves tiltControls as false.
        Assert.True(saved.hasSetup);
        Assert.False(saved.tiltControls);
    }
}
