using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds a scene as Unity would load it, runs one frame, prints what was built, then
/// reads lines "FRAMES [KEY ...]" (KeyCode names, Mouse0, Mouse1), holds those keys for that many
/// frames and prints a status line after each. Arguments: none for the level, "map" for the
/// MapManager scene, "rings" for the TestMapGenerator scene.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "level";
        Func<string> status;
        if (scene == "map")
        {
            Scenes.BuildMapManagerScene();
            Engine.RunFrame();
            status = () => "t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture);
            Console.WriteLine(DescribeMap());
        }
        else if (scene == "rings")
        {
            Scenes.BuildRingScene();
            Engine.RunFrame();
            status = DescribeRings;
            Console.WriteLine(status());
        }
        else
        {
            Scenes.Level level = Scenes.BuildLevel();
            Engine.RunFrame();
            status = level.Status;
            Console.WriteLine(DescribeLevel());
            Console.WriteLine(status());
        }

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Engine.Hold(words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
            Engine.RunFrames(int.Parse(words[0]));
            Console.WriteLine(status());
        }
    }

    private static string DescribeLevel()
    {
        string text = "";
        GameObject layer;
        for (int i = 0; (layer = Scenes.Find("Layer" + i)) != null; i++)
        {
            text += "Layer" + i + ": " + Scenes.Children(layer, "Platform(Clone)").Length + " platforms, "
                + Scenes.Children(layer, "Transition(Clone)").Length + " transitions\n";
        }
        return text + "Win object at " + Scenes.Find("WinObject(Clone)").transform.position;
    }

    private static string DescribeMap()
    {
        GameObject map = Scenes.Find("Map");
        return string.Join("\n", Enumerable.Range(0, map.transform.childCount).Select(i => map.transform.GetChild(i).gameObject)
            .Select(layer => layer.name + " at height " + layer.transform.GetChild(0).position.y + ": "
                + Scenes.Children(layer, "Platform(Clone)").Length + " platforms, "
                + Scenes.Children(layer, "Transition(Clone)").Length + " transitions"));
    }

    private static string DescribeRings()
    {
        return "Ring layer: " + (Engine.Objects.Count(o => o.name == "Cube") - 1) + " platforms, "
            + Debug.Lines.Count + " connections drawn";
    }
}
