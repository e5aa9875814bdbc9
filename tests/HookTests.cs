/*
 * Grappling-hook tests drive a freshly built level frame by frame. Each test aims the player,
 * holds the right mouse button plus any extra keys, and waits for the hook to reach a given state.
 * It then checks distances, what the contact point is parented to, and how many detached hooks
 * exist. Fire is the shared firing step, and each section that needs a clean start builds a new
 * level with Play.Level instead of reusing the old one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HookTests
{
    /// <summary>Aims, lets the idle hook follow the camera for a frame, then holds the keys until the state is reached.</summary>
    private static bool Fire(Scenes.Level level, float yaw, float pitch, HookStates state, params KeyCode[] keys)
    {
        level.Aim(yaw, pitch);
        // This frame runs before the button goes down, so the hook starts from where the camera
        // now points.
        Engine.RunFrame();
        // Mouse1 is always appended, so callers pass only extra keys such as LeftShift. The keys
        // stay held after Fire returns until the next Engine.Hold call replaces them.
        Engine.Hold(keys.Append(KeyCode.Mouse1).ToArray());
        // The result is false when the state is not reached within 150 frames.
        return Play.Until(() => level.Hook.State == state, 150);
    }

    [Fact]
    public void HookAttachesAndPullsThePlayerAMissOrANotGrabbableSurfaceRetracts()
    {
        Scenes.Level level = Play.Level();
        // The player starts at height 130, above the first layer's centre at 100 (see MapTests),
        // before firing at pitch 60.
        level.Player.transform.position = new Vector3(0, 130, 0);
        Assert.True(Fire(level, 0, 60, HookStates.PULLTOWARDSOBJECT));
        float distance = Vector3.Distance(level.Player.transform.position, level.Hook.ContactPoint.transform.position);
        // Ten frames of pulling must bring the player more than 1 closer to the contact point.
        Engine.RunFrames(10);
        Assert.True(Vector3.Distance(level.Player.transform.position, level.Hook.ContactPoint.transform.position) < distance - 1);
        // Releasing every key must switch the hook to SHRINK on the very next frame, and the hook
        // must be back to NONE within 100 frames.
        Engine.Hold();
        Engine.RunFrame();
        Assert.Equal(HookStates.SHRINK, level.Hook.State);
        Assert.True(Play.Until(() => level.Hook.State == HookStates.NONE, 100));

        level = Play.Level();
        // Firing at yaw 180 and pitch -60 must end in SHRINK, with no pull and no object pull.
        Assert.True(Fire(level, 180, -60, HookStates.SHRINK));
        // With an int precision, xUnit rounds both values to one decimal place, so the distance
        // must round to 50.0. That means a distance from about 49.95 up to 50.05.
        Assert.Equal(50, Vector3.Distance(level.Player.transform.position, level.Hook.ContactPoint.transform.position), 1);

        level = Play.Level();
        // This is the first Transition clone in Layer0. Firing straight at it from 20 above must
        // shrink rather than attach, and the contact point must stay without a parent.
        GameObject transition = Scenes.Children(Scenes.Find("Layer0"), "Transition(Clone)")[0];
        level.Player.transform.position = transition.transform.position + new Vector3(0, 20, 0);
        Assert.True(Fire(level, 0, 90, HookStates.SHRINK));
        Assert.Null(level.Hook.ContactPoint.transform.parent);
    }

    [Fact]
    public void HookPullsAPullableObjectAndLetsItGoWithin4()
    {
        Scenes.Level level = Play.Level();
        // From the start position, yaw 0 and pitch 1.43 must hit the level's pullable body, and
        // the contact point must be parented to it.
        Assert.True(Fire(level, 0, 1.43f, HookStates.PULLOBJECTTOPLAYER));
        Assert.Equal(level.Pullable.transform, level.Hook.ContactPoint.transform.parent);
        // The pull must end within 100 frames, and it must end in SHRINK. The assertion below
        // allows 4.5, against the 4 in the test's name, and the contact point must be unparented
        // once the body is let go.
        Assert.True(Play.Until(() => level.Hook.State != HookStates.PULLOBJECTTOPLAYER, 100));
        Assert.Equal(HookStates.SHRINK, level.Hook.State);
        Assert.True(Vector3.Distance(level.Pullable.transform.position, level.Player.transform.position) <= 4.5f);
        Assert.Null(level.Hook.ContactPoint.transform.parent);
    }

    [Fact]
    public void OEnablesHoldingWhileLeftShiftIsHeld()
    {
        Scenes.Level level = Play.Level();
        // Tapping O for one frame turns holding on. Fire then also holds LeftShift, so the hook
        // must reach HoldHook and stay in it for 10 more frames.
        Play.Press(KeyCode.O);
        Assert.True(Fire(level, 0, 1.43f, HookStates.HoldHook, KeyCode.LeftShift));
        Engine.RunFrames(10);
        Assert.Equal(HookStates.HoldHook, level.Hook.State);
        // Releasing LeftShift while Mouse1 stays down must turn holding into pulling the object
        // within one frame.
        Engine.Hold(KeyCode.Mouse1);
        Engine.RunFrame();
        Assert.Equal(HookStates.PULLOBJECTTOPLAYER, level.Hook.State);
    }

    [Fact]
    public void LeftShiftWhilePullingDetachesAHookThatPullsItsBodyAndKeepsThree()
    {
        Scenes.Level level = Play.Level();
        Assert.True(Fire(level, 0, 1.43f, HookStates.PULLOBJECTTOPLAYER));
        // While the body is being pulled, the test re-aims and taps Mouse1 with LeftShift for one
        // frame. This must leave exactly one object tagged detachedHook.
        level.Aim(90, 5);
        Play.Press(KeyCode.Mouse1, KeyCode.LeftShift);
        GameObject first = Assert.Single(Engine.Objects, o => o.CompareTag("detachedHook"));
        // The test takes ContactPoint2 as the detached hook's anchor, and the body must move
        // toward it within 5 frames.
        Vector3 anchor = Scenes.Find("ContactPoint2").transform.position;
        float distance = Vector3.Distance(level.Pullable.transform.position, anchor);
        Engine.RunFrames(5);
        Assert.True(Vector3.Distance(level.Pullable.transform.position, anchor) < distance);

        // Three more cycles follow. Each one releases the keys, waits for NONE, fires at pitch 5
        // until the player is pulled, then re-aims at pitch 90 and detaches. That makes four
        // detaches in all.
        foreach (float yaw in new[] { 180f, 270f, 180f })
        {
            Engine.Hold();
            Assert.True(Play.Until(() => level.Hook.State == HookStates.NONE, 100));
            Assert.True(Fire(level, yaw, 5, HookStates.PULLTOWARDSOBJECT));
            level.Aim(yaw, 90);
            Play.Press(KeyCode.Mouse1, KeyCode.LeftShift);
        }
        // After the fourth detach, the first detached hook must be gone and exactly three must
        // remain.
        Engine.RunFrame();
        Assert.True(first == null);
        Assert.Equal(3, Engine.Objects.Count(o => o.CompareTag("detachedHook")));
    }
}
