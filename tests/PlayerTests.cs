/*
 * Player tests build a fresh level for each case and play it with held or tapped keys. They cover
 * walking, jumping, wall sliding, kicking, enemy damage, falling, the heart display and winning.
 * Results are read from the body's velocity, the character's movement state and health, the
 * player's material, the hearts' enabled flags, and the scene the game asks Engine to load.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    /// <summary>
    /// This is the speed in the x-z plane only, so falling or jumping never counts toward it. For a
    /// velocity of (3, -9, 4) it gives 5.
    /// </summary>
    private static float HorizontalSpeed(Scenes.Level level)
    {
        return new Vector2(level.Body.velocity.x, level.Body.velocity.z).magnitude;
    }

    [Fact]
    public void WMovesForwardDStrafesAndHorizontalSpeedStaysAt25()
    {
        Scenes.Level level = Play.Level();
        // The player starts at x -12, just above the first layer's height of 100, facing yaw 90.
        // Holding W for 105 frames must carry it past x 10, so at this yaw forward is +x.
        level.Player.transform.position = new Vector3(-12, 101.5f, 0);
        level.Aim(90, 0);
        Engine.Hold(KeyCode.W);
        float fastest = 0;
        for (int i = 0; i < 105; i++)
        {
            Engine.RunFrame();
            fastest = Mathf.Max(fastest, HorizontalSpeed(level));
        }
        Assert.True(level.Player.transform.position.x > 10);
        // The top horizontal speed over those frames must lie between 24.9 and 25.001, so it
        // reaches 25 but does not exceed it.
        Assert.InRange(fastest, 24.9f, 25.001f);

        // Holding D alone must give a negative z velocity within 5 frames. With forward along +x,
        // the right-hand side is -z.
        Engine.Hold(KeyCode.D);
        Engine.RunFrames(5);
        Assert.True(level.Body.velocity.z < 0);
    }

    [Fact]
    public void SpaceJumpsTwiceInTheAirAndAgainAfterLanding()
    {
        Scenes.Level level = Play.Level();
        // A jump from the ground sets the vertical velocity to exactly 10, and 10 frames later the
        // character must be INAIR.
        Play.Press(KeyCode.Space);
        Assert.Equal(10, level.Body.velocity.y);
        Engine.RunFrames(10);
        Assert.Equal(MovementStates.INAIR, level.Character.movementState);
        // The second press, in the air, again sets 10. A third press must not, so the velocity
        // stays below 9.
        Play.Press(KeyCode.Space);
        Assert.Equal(10, level.Body.velocity.y);
        Engine.RunFrames(10);
        Play.Press(KeyCode.Space);
        Assert.True(level.Body.velocity.y < 9);

        // Landing must come within 300 frames. After 2 more frames, a press must jump again at
        // exactly 10.
        Assert.True(Play.Until(() => level.Character.movementState == MovementStates.ONGROUND, 300));
        Engine.RunFrames(2);
        Play.Press(KeyCode.Space);
        Assert.Equal(10, level.Body.velocity.y);
    }

    [Fact]
    public void AgainstAWallTheFallIsPinnedAndSpacePushesOffAlongItsNormal()
    {
        Scenes.Level level = Play.Level();
        GameObject wall = GameObject.CreatePrimitive(PrimitiveType.Cube);
        wall.transform.localScale = new Vector3(1, 20, 20);
        wall.transform.position = new Vector3(2, 115, 0);
        // The player runs one frame at x -5, away from the wall, before it is moved to x 1 beside
        // the wall. Three frames later it must be ONWALL, with the fall pinned at exactly -0.1.
        level.Player.transform.position = new Vector3(-5, 110, 0);
        Engine.RunFrame();
        level.Player.transform.position = new Vector3(1, 110, 0);
        Engine.RunFrames(3);
        Assert.Equal(MovementStates.ONWALL, level.Character.movementState);
        Assert.Equal(-0.1f, level.Body.velocity.y);

        // Space on the wall must push the player away along -x faster than 10, with a vertical
        // velocity of 10.
        Play.Press(KeyCode.Space);
        Assert.True(level.Body.velocity.x < -10);
        Assert.Equal(10, level.Body.velocity.y);
    }

    [Fact]
    public void FKicksTheBodyInFrontOnlyOncePerCooldown()
    {
        Scenes.Level level = Play.Level();
        Rigidbody pullable = level.Pullable.GetComponent<Rigidbody>();
        // The pullable body is placed 2 along z from the start. F must kick it above 20 along z
        // and switch the player to KickMat.
        level.Pullable.transform.position = new Vector3(0, 101.5f, 2);
        Play.Press(KeyCode.F);
        Assert.True(pullable.velocity.z > 20);
        Assert.Equal(level.KickMat, level.Player.GetComponent<MeshRenderer>().material);

        // Twenty frames later, a second F must leave the body still and the material must no
        // longer be KickMat. So the cooldown outlasts 20 frames.
        Engine.RunFrames(20);
        level.Pullable.transform.position = new Vector3(0, 101.5f, 2);
        pullable.velocity = Vector3.zero;
        Play.Press(KeyCode.F);
        Assert.Equal(0, pullable.velocity.z);
        Assert.NotEqual(level.KickMat, level.Player.GetComponent<MeshRenderer>().material);
    }

    [Fact]
    public void EnemyContactCostsAHeartOncePerLockAndNoHealthReturnsToTheMenu()
    {
        Scenes.Level level = Play.Level();
        GameObject enemy = level.Followers[0];
        // Touch puts the enemy on the player for one frame, then moves it away to (0, 150, 60) for
        // another frame, so each call is one separate contact.
        void Touch()
        {
            enemy.transform.position = level.Player.transform.position;
            Engine.RunFrame();
            enemy.transform.position = new Vector3(0, 150, 60);
            Engine.RunFrame();
        }

        // The first touch takes health from 5 to 4, hides the last heart (index 4) and shows
        // DamageMat.
        Touch();
        Assert.Equal(4, level.Character.GetHealth());
        Assert.False(level.Hearts[4].enabled);
        Assert.Equal(level.DamageMat, level.Player.GetComponent<MeshRenderer>().material);
        // An immediate second touch must cost nothing, because the lock from the first hit is
        // still on.
        Touch();
        Assert.Equal(4, level.Character.GetHealth());

        // With 10 frames between touches, each further touch costs one heart. No scene is
        // requested before any of the four touches, and after the fourth, with no health left,
        // MainMenu is requested.
        for (int i = 0; i < 4; i++)
        {
            Engine.RunFrames(10);
            Assert.Null(Engine.RequestedScene);
            Touch();
        }
        Assert.Equal(0, level.Hearts.Count(h => h.enabled));
        Assert.Equal("MainMenu", Engine.RequestedScene);
    }

    [Fact]
    public void FallingBelowMinus50ReturnsToTheMenu()
    {
        Scenes.Level level = Play.Level();
        // The y value -49.9 is just above -50, so the first frame must not leave the level. Within
        // 30 more frames of falling, the game must request MainMenu.
        level.Player.transform.position = new Vector3(0, -49.9f, 0);
        Engine.RunFrame();
        Assert.Null(Engine.RequestedScene);
        Engine.RunFrames(30);
        Assert.Equal("MainMenu", Engine.RequestedScene);
    }

    [Fact]
    public void HeartsAreRemovedRestoredAndReset()
    {
        Scenes.Level level = Play.Level();
        // RemoveHeart disables hearts from the end, and RestoreHeart re-enables the lowest
        // disabled one. Extra restores at full health change nothing.
        level.UI.RemoveHeart();
        level.UI.RemoveHeart();
        Assert.Equal(new[] { true, true, true, false, false }, level.Hearts.Select(h => h.enabled));
        level.UI.RestoreHeart();
        Assert.Equal(new[] { true, true, true, true, false }, level.Hearts.Select(h => h.enabled));
        level.UI.RestoreHeart();
        level.UI.RestoreHeart();
        Assert.All(level.Hearts, h => Assert.True(h.enabled));

        // Seven removals from five leave none, because removals past zero change nothing. One
        // restore then brings back only the first heart.
        for (int i = 0; i < 7; i++)
        {
            level.UI.RemoveHeart();
        }
        level.UI.RestoreHeart();
        Assert.Equal(new[] { true, false, false, false, false }, level.Hearts.Select(h => h.enabled));
        // ResetHearts must turn all five hearts back on, so one removal afterwards leaves four.
        level.UI.ResetHearts();
        level.UI.RemoveHeart();
        Assert.Equal(new[] { true, true, true, true, false }, level.Hearts.Select(h => h.enabled));
    }

    [Fact]
    public void TouchingTheWinObjectShowsTheWinScreenAndPausesTheGame()
    {
        Scenes.Level level = Play.Level();
        GameObject win = Scenes.Find("WinObject(Clone)");
        // Touching the win object must show WinScreen, pause the game, make the body kinematic and
        // destroy the win object.
        Assert.False(level.WinScreen.activeSelf);
        level.Player.transform.position = win.transform.position;
        Engine.RunFrame();
        Assert.True(level.WinScreen.activeSelf);
        Assert.True(GameManager.s_instance.Paused);
        Assert.True(level.Body.isKinematic);
        Assert.True(win == null);

        Vector3 frozen = level.Player.transform.position;
        // While paused, holding Mouse1 and W for 10 frames must neither fire the hook nor move the
        // player.
        Engine.Hold(KeyCode.Mouse1, KeyCode.W);
        Engine.RunFrames(10);
        Assert.Equal(HookStates.NONE, level.Hook.State);
        // Assert.Equal compares with Vector3's exact Equals, not the approximate ==, so the player
        // must not move at all.
        Assert.Equal(frozen, level.Player.transform.position);
    }
}
