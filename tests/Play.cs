using System;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays frames as a player would: keys held for a number of frames.</summary>
public static class Play
{
    public static void Press(params KeyCode[] keys)
    {
        Engine.Hold(keys);
        Engine.RunFrame();
        Engine.Hold();
    }

    /// <summary>Runs frames until the condition holds, at most the given number.</summary>
    public static bool Until(Func<bool> condition, int frames)
    {
        for (int i = 0; i < frames && !condition(); i++)
        {
            Engine.RunFrame();
        }
        return condition();
    }

    public static Scenes.Level Level()
    {
        Scenes.Level level = Scenes.BuildLevel();
        Engine.RunFrame();
        return level;
    }
}
