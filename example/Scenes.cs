using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part in loading a scene: builds the objects a Unity scene would hold, sets the
/// inspector values before the components wake, and keeps prefabs out of the scene.
/// </summary>
public static class Scenes
{
    public class Level
    {
        public GameObject Player;
        public Rigidbody Body;
        public MainCharacterController Character;
        public GrapplingHookController Hook;
        public Camera Camera;
        public UIManager UI;
        public Image[] Hearts;
        public GameObject WinScreen;
        public GameObject Water;
        public GameObject Pullable;
        public GameObject MovingPlatform;
        public Transform[] Path;
        public BoidsManager Boids;
        public SwarmManager Swarm;
        public GameObject Leader;
        public List<GameObject> Followers = new List<GameObject>();
        public Material Red;
        public Material Yellow;
        public Material DamageMat;
        public Material KickMat;

        /// <summary>Points the player along yaw and the camera (and so the idle hook) along pitch, in degrees.</summary>
        public void Aim(float yaw, float pitch)
        {
            Player.transform.rotation = Quaternion.Euler(0, yaw, 0);
            Camera.transform.localRotation = Quaternion.Euler(pitch, 0, 0);
        }

        public string Status()
        {
            return "t=" + Time.time.ToString("F2", CultureInfo.InvariantCulture)
                + " pos=" + Player.transform.position + " vel=" + Body.velocity
                + " state=" + Character.movementState + " health=" + Character.GetHealth()
                + " hearts=" + Hearts.Count(h => h.enabled) + " hook=" + Hook.State
                + " paused=" + GameManager.s_instance.Paused + " win=" + WinScreen.activeSelf
                + " scene=" + (Engine.RequestedScene ?? "-");
        }
    }

    public static GameObject[] Children(GameObject parent, string name)
    {
        return Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject)
            .Where(child => child.name == name).ToArray();
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name);
    }

    /// <summary>The level: the map, the player, the UI, water, boids, a pullable object and a moving platform.</summary>
    public static Level BuildLevel()
    {
        Engine.Reset();
        Level level = new Level();
        int boidsLayer = LayerMask.NameToLayer("Boids");
        level.Red = new Material("Red");
        level.Yellow = new Material("Yellow");
        level.DamageMat = new Material("Damage");
        level.KickMat = new Material("Kick");

        GameObject platform = Engine.Prefab(Cube("Platform", new Vector3(80, 1, 80)));
        GameObject startPlatform = Engine.Prefab(Cube("StartPlatform", new Vector3(80, 1, 80)));
        GameObject transition = Engine.Prefab(Cube("Transition", new Vector3(4, 1, 130)));
        transition.layer = LayerMask.NameToLayer("NotGrabbable");
        GameObject winObject = Engine.Prefab(Cube("WinObject", new Vector3(3, 3, 3)));
        winObject.GetComponent<BoxCollider>().isTrigger = true;
        Add<WinObject>(winObject);

        GameObject canvas = new GameObject("Canvas");
        level.Hearts = Enumerable.Range(0, 5).Select(i => Child("Heart" + i, canvas).AddComponent<Image>()).ToArray();
        level.WinScreen = Child("WinScreen", canvas);
        level.UI = Add<UIManager>(new GameObject("UIManager"), ("_hearts", level.Hearts), ("_winScreen", level.WinScreen));

        Add<MapGenerator>(new GameObject("MapGenerator"), ("_platformPrefabs", new[] { platform }),
            ("_startPlatform", startPlatform), ("_transitionPrefabs", new[] { transition }), ("_winObject", winObject));

        level.Player = Cube("Player", Vector3.one);
        level.Player.tag = "Player";
        level.Player.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        level.Player.transform.position = new Vector3(0, 101.5f, 0);
        level.Body = level.Player.AddComponent<Rigidbody>();
        GameObject wallTrigger = Child("WallTrigger", level.Player);
        BoxCollider wallBox = wallTrigger.AddComponent<BoxCollider>();
        wallBox.size = new Vector3(1.2f, 2.2f, 1.2f);
        wallBox.isTrigger = true;
        GameObject pivot = Child("HookPivot", level.Player);
        pivot.transform.localScale = new Vector3(1, 1, 0.1f);
        GameObject hook = Cube("Hook", new Vector3(0.1f, 0.1f, 1));
        hook.transform.SetParent(pivot.transform, false);
        hook.transform.localPosition = new Vector3(0, 0, 0.5f);
        hook.GetComponent<BoxCollider>().isTrigger = true;
        level.Hook = Add<GrapplingHookController>(hook, ("_growSpeed", 50f));
        level.Camera = Child("Camera", level.Player).AddComponent<Camera>();
        level.Camera.transform.localPosition = new Vector3(0, 0.8f, 0);
        level.Character = Add<MainCharacterController>(level.Player, ("_damageMat", level.DamageMat),
            ("_kickMat", level.KickMat), ("_wallTrigger", wallTrigger.AddComponent<WallTrigger>()));
        Add<GameManager>(new GameObject("GameManager"), ("_camera", level.Camera), ("characterRigidbody", level.Body));

        level.Pullable = Cube("PullableObject", Vector3.one);
        level.Pullable.tag = "pullableObject";
        level.Pullable.transform.position = new Vector3(0, 101, 20);
        level.Pullable.AddComponent<Rigidbody>();
        Add<PullableObject>(level.Pullable);

        level.Path = new[] { new Vector3(120, 110, -40), new Vector3(120, 110, 40), new Vector3(120, 140, 40) }
            .Select((point, i) => { Transform t = new GameObject("PathPoint" + i).transform; t.position = point; return t; }).ToArray();
        level.MovingPlatform = Cube("MovingPlatform", new Vector3(10, 1, 10));
        level.MovingPlatform.transform.position = level.Path[0].position;
        level.MovingPlatform.AddComponent<Rigidbody>().isKinematic = true;
        Add<MoveObjectsController>(level.MovingPlatform, ("_path", level.Path));

        level.Water = Cube("Water", new Vector3(3000, 1, 3000));
        level.Water.layer = LayerMask.NameToLayer("Water");
        level.Water.GetComponent<BoxCollider>().isTrigger = true;
        Add<WaterRise>(new GameObject("WaterRise")).water = level.Water;

        GameObject swarm = new GameObject("Swarm");
        swarm.transform.position = new Vector3(0, 130, 60);
        level.Swarm = Add<SwarmManager>(swarm, ("_swarmID", 0));
        Vector3[] offsets = { Vector3.zero, new Vector3(-3, 0, -3), new Vector3(3, 0, -3), new Vector3(-3, 2, -6), new Vector3(3, 2, -6) };
        for (int i = 0; i < offsets.Length; i++)
        {
            GameObject boid = Cube(i == 0 ? "Leader" : "Boid" + i, Vector3.one);
            boid.transform.SetParent(swarm.transform, false);
            boid.transform.localPosition = offsets[i];
            boid.layer = boidsLayer;
            boid.tag = "enemy";
            boid.AddComponent<Rigidbody>().isKinematic = true;
            BoxCollider sight = boid.AddComponent<BoxCollider>();
            sight.size = new Vector3(10, 10, 10);
            sight.isTrigger = true;
            Add<Boid>(boid, ("_isLeader", i == 0));
            Add<EnemyController>(boid, ("_health", 10f));
            if (i == 0)
            {
                level.Leader = boid;
            }
            else
            {
                level.Followers.Add(boid);
            }
        }
        GameObject swarmTarget = new GameObject("SwarmTarget");
        swarmTarget.transform.position = new Vector3(0, 130, -60);
        level.Boids = Add<BoidsManager>(new GameObject("BoidsManager"), ("_swarmTargets", new List<GameObject> { level.Leader, swarmTarget }),
            ("_seperationWeight", 0.2f), ("_red", level.Red), ("_yellow", level.Yellow), ("_ignoreLayer", (LayerMask)(1 << boidsLayer)));
        return level;
    }

    /// <summary>The grid map of MapManager.</summary>
    public static MapManager BuildMapManagerScene()
    {
        Engine.Reset();
        GameObject platform = Engine.Prefab(Cube("Platform", new Vector3(80, 1, 80)));
        GameObject transition = Engine.Prefab(Cube("Transition", new Vector3(4, 1, 20)));
        return Add<MapManager>(new GameObject("MapManager"), ("_platformPrefabs", new[] { platform }), ("_transitionPrefabs", new[] { transition }));
    }

    /// <summary>The ring prototype of TestMapGenerator.</summary>
    public static TestMapGenerator BuildRingScene()
    {
        Engine.Reset();
        return Add<TestMapGenerator>(new GameObject("TestMapGenerator"), ("_outDistance", 200f), ("_outDistanceIncrease", 200f), ("_angleMin", 60), ("_angleMax", 100));
    }

    private static GameObject Cube(string name, Vector3 scale)
    {
        GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
        cube.name = name;
        cube.transform.localScale = scale;
        return cube;
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    /// <summary>Adds a component with its inspector values set before it wakes.</summary>
    private static T Add<T>(GameObject gameObject, params (string Field, object Value)[] fields) where T : Component
    {
        bool active = gameObject.activeSelf;
        gameObject.SetActive(false);
        T component = gameObject.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Engine.SetField(component, field, value);
        }
        gameObject.SetActive(active);
        return component;
    }
}
