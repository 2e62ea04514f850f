/*
 * Records a campaign run in editor mode, then checks that an opponent replays it. The first start
 * writes a recording under Assets/Resources/Recordings/A3, the file is renamed to FAST.asset, and
 * a second start in player mode hands it to an opponent; a racer without a recording is made a
 * ghost of the same run. Both are watched frame by frame up to the first recorded jump and boost,
 * and the folder is deleted whatever the outcome.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RecordingTests
{
    [Fact]
    public void ARunRecordedInTheEditorIsReplayedByAnOpponent()
    {
        string folder = Path.Combine("Assets", "Resources", "Recordings", "A3");
        try
        {
            Profile.Fresh();
            Application.isEditor = true;
            // With RecordAI set to "FAST:2", the test expects a recording with characterID 2.
            Scenes.RecordAI = "FAST:2";
            Host.Start("L_3");
            foreach (string step in new[] { "frames=20", "press=540,500", "move=300,500", "frames=30", "release", "frames=5", "tap=540,500" })
                Host.Run(step);
            Host.Frames(900);
            Recording recorded = Object.FindObjectOfType<LevelManager>().playerClass.recording;
            Assert.Equal(2, recorded.characterID);
            Assert.NotEmpty(recorded.jumpTimes);
            Assert.NotEmpty(recorded.boostTimes);
            // The file is renamed to FAST.asset so that the next start loads it as a recording.
            File.Move(Path.Combine(folder, "temp_ai_recording.asset"), Path.Combine(folder, "FAST.asset"));

            Application.isEditor = false;
            Scenes.RecordAI = null;
            Profile.Fresh();
            Host.Start("L_3");
            // Exactly one non-player racer must carry the recording.
            Player opponent = Object.FindObjectsOfType<Player>().Single(p => !p.isPlayer && p.recording != null);
            Rigidbody body = opponent.sphere.GetComponent<Rigidbody>();
            // A racer with no recording of its own replays the same run as a ghost.
            Player ghost = Object.FindObjectsOfType<Player>().First(p => !p.isPlayer && p.recording == null);
            ghost.initGhostRecording(opponent.recording);
            ghost.init(ghost.playerID);
            Rigidbody ghostBody = ghost.sphere.GetComponent<Rigidbody>();
            Host.Run("tilt=-1");
            bool jumped = false, boosted = false, ghostJumped = false;
            // The loop runs until the opponent's frame count passes both the first recorded jump
            // frame + 1 and the first boost frame + 1.
            while (opponent.framecount <= recorded.jumpTimes[0] + 1 || opponent.framecount <= recorded.boostTimes[0] + 1)
            {
                Host.Frames(1);
                // Each event is checked only on the frame after its recorded frame: upward
                // velocity for a jump, isBoosting for a boost.
                jumped |= opponent.framecount == recorded.jumpTimes[0] + 1 && body.velocity.y > 0f;
                boosted |= opponent.framecount == recorded.boostTimes[0] + 1 && opponent.isBoosting;
                ghostJumped |= ghost.framecount == recorded.jumpTimes[0] + 1 && ghostBody.velocity.y > 0f;
            }
            Host.Frames(20);
            Assert.True(jumped && boosted && ghostJumped);
            // The current x matches the recorded x at index framecount - 10, to 1 decimal.
            Assert.Equal(recorded.positionsX[opponent.framecount - 10], opponent.sphere.transform.position.x, 1);
        }
        finally
        {
            Application.isEditor = false;
            Scenes.RecordAI = null;
            // Removes the Assets folder that recording created, even when an assert fails.
            if (Directory.Exists("Assets")) Directory.Delete("Assets", true);
        }
    }
}
