/*
 * Map-generation tests check the layout that each scene builds. They cover the stacked ring level
 * made by Play.Level, the grid layers of the map-manager scene, and the ring prototype that Space
 * rebuilds. Objects are found by clone name and parent through Scenes and Engine.Objects, and
 * their world positions are compared.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    [Fact]
    public void LevelStacksRingLayersJoinedByTransitionsWithTheWinObjectOnTop()
    {
        Play.Level();
        // The layer centres are the root-level objects whose names end in Platform(Clone). In
        // Engine.Objects order, they must sit at heights 100, 300 and 500.
        GameObject[] centres = Engine.Objects.Where(o => o.transform.parent == null && o.name.EndsWith("Platform(Clone)")).ToArray();
        Assert.Equal(new[] { 100f, 300f, 500f }, centres.Select(c => c.transform.position.y));
        // The lowest centre must be the very object that the generator's instance reports as
        // FirstPlatform.
        Assert.Same(centres[0], MapGenerator.s_instance.FirstPlatform);
        for (int i = 0; i < 3; i++)
        {
            GameObject layer = Scenes.Find("Layer" + i);
            GameObject[] platforms = Scenes.Children(layer, "Platform(Clone)");
            Assert.True(platforms.Length > 5);
            Assert.Equal(platforms.Length, Scenes.Children(layer, "Transition(Clone)").Length);
            // Every pair of distinct platforms in a layer must be at least 100 apart.
            Assert.All(platforms, p => Assert.All(platforms.Where(q => q != p), q => Assert.True(Vector3.Distance(p.transform.position, q.transform.position) >= 100)));
            if (i > 0)
            {
                // Each higher centre sits straight above the previous layer's last platform, 200
                // higher per layer. For layer 2, y = 100 + 200 * 2 = 500.
                Vector3 last = Scenes.Find("Layer" + (i - 1)).GetComponent<Layer>().GetLastPlatform().transform.position;
                Assert.Equal(new Vector3(last.x, 100 + 200 * i, last.z), centres[i].transform.position);
            }
        }
        GameObject win = Assert.Single(Engine.Objects, o => o.name == "WinObject(Clone)");
        Assert.Equal(Scenes.Find("Layer2").transform, win.transform.parent);
    }

    [Fact]
    public void MapManagerLaysGridLayersWithoutTheLastColumn()
    {
        Scenes.BuildMapManagerScene();
        Engine.RunFrame();
        GameObject map = Scenes.Find("Map");
        // The Map object must get five layer children, each with 90 platforms and 161 transitions.
        Assert.Equal(5, map.transform.childCount);
        for (int i = 0; i < 5; i++)
        {
            GameObject layer = map.transform.GetChild(i).gameObject;
            GameObject[] platforms = Scenes.Children(layer, "Platform(Clone)");
            Assert.Equal(90, platforms.Length);
            Assert.Equal(161, Scenes.Children(layer, "Transition(Clone)").Length);
            // Layer i lies flat at y = 100 * i, and no platform in it lies beyond x = 300.
            Assert.All(platforms, p => Assert.Equal(100 * i, p.transform.position.y));
            Assert.Equal(300, platforms.Max(p => p.transform.position.x));
        }
    }

    [Fact]
    public void RingPrototypeBuildsALayerAndSpaceBuildsANewOne()
    {
        Scenes.BuildRingScene();
        Engine.RunFrame();
        // The test takes every object named Cube except the first in Engine.Objects order.
        GameObject[] before = Engine.Objects.Where(o => o.name == "Cube").Skip(1).ToArray();
        Assert.NotEmpty(before);
        Assert.NotEmpty(Debug.Lines);

        Play.Press(KeyCode.Space);
        Engine.RunFrame();
        GameObject[] after = Engine.Objects.Where(o => o.name == "Cube").Skip(1).ToArray();
        // Pressing Space must destroy all of the earlier cubes, so they compare equal to null, and
        // then build new ones.
        Assert.All(before, p => Assert.True(p == null));
        Assert.NotEmpty(after);
    }
}
