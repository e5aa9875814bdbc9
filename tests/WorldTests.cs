/*
 * Integration tests load a fresh level with Play.Level(), advance it frame by frame through Engine
 * and Play, then read transforms, materials and swarm state to check rising water, a looping
 * moving platform, boids chasing their leader, and thrown objects hurting an enemy.
 */
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void WaterRisesEveryFiveSeconds()
    {
        Scenes.Level level = Play.Level();
        float start = level.Water.transform.position.y;
        // The water must not move in the first 240 frames but must rise within the next 10.
        Engine.RunFrames(240);
        Assert.Equal(start, level.Water.transform.position.y);
        Engine.RunFrames(10);
        float first = level.Water.transform.position.y;
        Assert.True(first > start);
        Engine.RunFrames(250);
        Assert.True(level.Water.transform.position.y > first);
    }

    [Fact]
    public void MovingPlatformFollowsItsPathAndLoopsToTheFirstPoint()
    {
        Scenes.Level level = Play.Level();
        Transform platform = level.MovingPlatform.transform;
        Assert.True(Play.Until(() => Vector3.Distance(platform.position, level.Path[1].position) < 4, 300));
        Assert.True(Play.Until(() => Vector3.Distance(platform.position, level.Path[2].position) < 4, 300));
        // After the last point the platform should head back to the first, so its distance to
        // Path[0] must shrink by more than 5 within 20 frames.
        Engine.RunFrames(5);
        float distance = Vector3.Distance(platform.position, level.Path[0].position);
        Engine.RunFrames(20);
        Assert.True(Vector3.Distance(platform.position, level.Path[0].position) < distance - 5);
    }

    [Fact]
    public void BoidsFlyToTheirTargetAndADestroyedLeaderLeavesTheTargets()
    {
        Scenes.Level level = Play.Level();
        Assert.Equal(level.Red, level.Leader.GetComponent<MeshRenderer>().material);
        Assert.All(level.Followers, f => Assert.Equal(level.Yellow, f.GetComponent<MeshRenderer>().material));
        Assert.Equal(level.Leader, level.Swarm.SwarmTarget);
        Transform follower = level.Followers[3].transform;
        float distance = Vector3.Distance(follower.position, level.Leader.transform.position);
        Engine.RunFrames(100);
        Assert.True(Vector3.Distance(follower.position, level.Leader.transform.position) < distance);

        Object.Destroy(level.Leader);
        // One frame lets the destruction take effect before the target lists are read.
        Engine.RunFrame();
        Assert.DoesNotContain(level.Leader, level.Boids.SwarmTargets);
        Assert.Equal(Scenes.Find("SwarmTarget"), level.Swarm.SwarmTarget);
    }

    [Fact]
    public void APullableObjectFasterThan3HurtsAnEnemyUntilItIsGone()
    {
        Scenes.Level level = Play.Level();
        GameObject enemy = level.Followers[0];
        Rigidbody pullable = level.Pullable.GetComponent<Rigidbody>();
        void Throw(float speed)
        {
            level.Pullable.transform.position = enemy.transform.position;
            pullable.velocity = new Vector3(speed, 0, 0);
            Engine.RunFrame();
            // Moving the object away and running another frame ends the contact, so each throw
            // counts as a separate hit.
            level.Pullable.transform.position = new Vector3(0, 101, 20);
            Engine.RunFrame();
        }

        // At 2.9 this throw is below the speed of 3 and does no harm. The first throw at 18 leaves
        // the enemy alive, and the second removes it, which Unity's == then reports as null.
        Throw(2.9f);
        Throw(18);
        Assert.True(enemy != null);
        Throw(18);
        Assert.True(enemy == null);
    }
}
