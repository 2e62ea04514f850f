/*
 * Holds one run. A caller runs setup and then adds x positions and jump and boost frames as they
 * happen, and prepareForPlayback marks the run ready. Alternatively, init copies all values and
 * lists from another recording.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// A recorded run: x positions every frameskip physics frames, and the frames of jumps and boosts.
/// Saved inside LevelProgress, so every field must stay serializable.
/// </summary>
[Serializable]
public class Recording
{
    public int characterID;
    public float forwardSpeed;
    public int frameskip = 1;
    public int framecount;
    public float finishTime;
    public bool isReady;
    public long date;

    public List<float> positionsX;
    public List<int> jumpTimes;
    public List<int> boostTimes;

    /// <summary>
    /// The add methods need these lists, so setup or init must run first on a new Recording.
    /// </summary>
    public void setup()
    {
        positionsX = new List<float>();
        jumpTimes = new List<int>();
        boostTimes = new List<int>();
    }

    public void initDate()
    {
        // Ticks of local time, in 100-nanosecond units.
        date = DateTime.Now.Ticks;
    }

    public void addPosition(float x)
    {
        positionsX.Add(x);
    }

    public void addJump(int frame)
    {
        jumpTimes.Add(frame);
    }

    public void addBoost(int frame)
    {
        boostTimes.Add(frame);
    }

    /// <summary>
    /// The lists are copied into fresh lists, so later adds to either recording leave the other
    /// unchanged; a null list in other becomes an empty list here.
    /// </summary>
    public void init(Recording other)
    {
        setup();
        characterID = other.characterID;
        forwardSpeed = other.forwardSpeed;
        frameskip = other.frameskip;
        framecount = other.framecount;
        finishTime = other.finishTime;
        isReady = other.isReady;
        date = other.date;

        if (other.positionsX != null) positionsX.AddRange(other.positionsX);
        if (other.jumpTimes != null) jumpTimes.AddRange(other.jumpTimes);
        if (other.boostTimes != null) boostTimes.AddRange(other.boostTimes);
    }

    public void prepareForPlayback()
    {
        isReady = true;
    }
}
