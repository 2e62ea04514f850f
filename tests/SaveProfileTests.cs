/*
 * Checks that GameManager.init writes info1.dat into a fresh profile with default player data,
 * that a saved change survives clearing the in-memory state and loading again, and that a save
 * file holding an unexpected serialized type makes init throw SerializationException.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

public class SaveProfileTests
{
    [Fact]
    public void FirstStartCreatesTheSaveAndLaterStartsLoadIt()
    {
        string folder = Profile.Fresh();
        GameManager.init();

        Assert.True(File.Exists(Path.Combine(folder, "info1.dat")));
        Assert.Equal(0, GameManager.playerData.numCoins);
        Assert.Equal(new List<int> { 1 }, GameManager.playerData.unlockedCharacters);
        Assert.True(GameManager.playerData.tiltControls);

        GameManager.playerData.numCoins = 7;
        GameManager.Save();
        // Clearing both fields makes the next init read the file, so the asserted 7 must come from
        // disk.
        GameManager.inited = false;
        GameManager.playerData = null;
        GameManager.init();

        Assert.Equal(7, GameManager.playerData.numCoins);
    }

    [Fact]
    public void TheBinderRefusesASaveNamingAnUnexpectedType()
    {
        string folder = Profile.Fresh();
        // A Hashtable is a well-formed BinaryFormatter stream, so the exception comes from
        // refusing its type rather than from corrupt bytes.
        using (FileStream file = File.Create(Path.Combine(folder, "info1.dat")))
            new BinaryFormatter().Serialize(file, new Hashtable());

        Assert.Throws<SerializationException>(() => GameManager.init());
    }
}
