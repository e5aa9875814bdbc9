/*
 * Builds one test layer of cube platforms in rings around a central 80×1×80 cube, and rebuilds it
 * when Space is pressed. GenerateLayer places the platforms ring by ring and changes _angle,
 * _angleMin, _angleMax and _outDistance as it goes. RemoveOverlappingPlatforms then thins the flat
 * _platforms list, and FindInterRingTransitions draws debug lines from each ring to the nearest
 * platforms of the ring inside it. Because generation changes those fields, Start saves their
 * starting values and Update restores them before rebuilding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using Random = System.Random;

public class TestMapGenerator : MonoBehaviour
{
    [SerializeField]
    private int _firstLayerPlatformCountMin = 10;
    [SerializeField]
    private int _firstLayerPlatformCountMax = 15;
    [SerializeField]
    private int _layers = 3;
    [SerializeField]
    private int _platformDecreasePerLayer = 3;
    [SerializeField]
    private float _distanceBetweenLayer = 200f;

    [Header("Circular Distribution")]
    [SerializeField]
    private float _outDistance = 10f;
    [SerializeField]
    private float _outDistanceIncrease = 10f;
    [SerializeField]
    private int _angleMin = 20;
    [SerializeField]
    private int _angleMax = 40;

    [Header("Platform Offset")]
    [SerializeField]
    private int _xOffset = 50;
    [SerializeField]
    private int _yOffset = 15;
    [SerializeField]
    private int _zOffset = 50;

    private Random _rnd = new Random();

    /// <summary>
    /// Angle in degrees, around the generator's up axis, at which the next platform of the current
    /// ring is placed.
    /// </summary>
    private float _angle;

    /// <summary>
    /// These keep the inspector values so Update can undo the per-ring changes GenerateLayer makes.
    /// </summary>
    private int _initialAngleMin;
    private int _initialAngleMax;
    private float _initialOutDistance;

    /// <summary>
    /// Flat list of every placed platform, used for the overlap checks. The dictionary below holds
    /// the same platforms grouped by ring, with index 0 as the innermost ring.
    /// </summary>
    private List<GameObject> _platforms = new List<GameObject>();
    private Dictionary<int, List<GameObject>> _platformsDevidedInRings = new Dictionary<int, List<GameObject>>();

    private GameObject _centerPlatform;


    private void Start()
    {
        _centerPlatform = GameObject.CreatePrimitive(PrimitiveType.Cube);
        _centerPlatform.transform.localScale = new Vector3(80, 1, 80);
        _centerPlatform.transform.position = Vector3.zero;

        _initialAngleMin = _angleMin;
        _initialAngleMax = _angleMax;
        _initialOutDistance = _outDistance;

        GenerateLayer(_centerPlatform);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Destroys platforms through the ring lists, which still hold any platforms the
            // overlap pass already removed from _platforms.
            foreach (KeyValuePair<int, List<GameObject>> entry in _platformsDevidedInRings)
            {
                foreach (GameObject g in entry.Value)
                {
                    Destroy(g);
                }
            }
            
            _platformsDevidedInRings.Clear();
            _platforms.Clear();

            // Resets the ring state so the new layer starts from the same settings as the first
            // one.
            _angle = 0;

            _angleMin = _initialAngleMin;
            _angleMax = _initialAngleMax;
            _outDistance = _initialOutDistance;

            GenerateLayer(_centerPlatform);

        }
    }

    private void GenerateMap()
    {
        for (int i = 0; i < _layers; i++)
        {

        }
    }

    //generates one layer
    private void GenerateLayer(GameObject centerPlatform)
    {
        // Next excludes its upper bound, so with the defaults count is 10 to 14.
        int count = _rnd.Next(_firstLayerPlatformCountMin, _firstLayerPlatformCountMax);
        int platformsGenerated = 0;
        int ringIndex = 0;

        //runs until the necesary amount of platforms is generated
        while (platformsGenerated < count)
        {
            //keep track of the platforms in each ring to check for transitions later on
            List<GameObject> platformsInThisRing = new List<GameObject>();
            // Each ring allows up to count platforms, not just the number still missing, so the
            // last ring can push the total above count.
            for (int i = 0; i < count; i++)
            {
                //spawn platform 
                GameObject platform = GameObject.CreatePrimitive(PrimitiveType.Cube);
                // The platform is placed _outDistance ahead of the center along its forward axis,
                // then swung by _angle around the generator's own position and up axis.
                platform.transform.position = centerPlatform.transform.position +
                                              (centerPlatform.transform.forward * _outDistance);
                platform.transform.localScale = new Vector3(80, 1, 80);

                //rotate platform
                platform.transform.RotateAround(this.transform.position, this.transform.up, _angle);

                //apply offset
                AddRandomOffset(platform);

                //save platform
                _platforms.Add(platform);
                platformsInThisRing.Add(platform);

                // Advances by a random step in [_angleMin, _angleMax). The ring ends when the
                // total passes 360 degrees or this loop reaches count.
                _angle += _rnd.Next(_angleMin, _angleMax);

                platformsGenerated++;

                if (_angle > 360)
                {
                    break;
                }
            }
            
            //save all platforms from this ring 
            _platformsDevidedInRings.Add(ringIndex, platformsInThisRing);
            ringIndex++;

            //next ring is further away from the center
            _outDistance += _outDistanceIncrease;
            // The next ring starts at a random angle rather than 0, drawn from the current range.
            // After that the range widens by 10 degrees (20–39 becomes 30–49), so outer rings are
            // spaced more widely.
            _angle = _rnd.Next(_angleMin, _angleMax);
            _angleMin += 10;
            _angleMax += 10;
        }

        //clean up
        RemoveOverlappingPlatforms();
        // Runs after overlap removal and reads the ring lists, which are not pruned. Destroy only
        // takes effect at the end of the frame, so removed platforms still have readable positions
        // here.
        FindInterRingTransitions();
    }

    //checks if platforms are overlapping and destroys them if they are
    private void RemoveOverlappingPlatforms()
    {
        // The cubes are 80 wide, so centres closer than 100 count as overlapping. An index is
        // marked only when neither it nor its partner is already marked, so the reverse check (j,
        // i) does not also mark j.
        List<int> destroyIndex = new List<int>(); 
        for (int i = 0; i < _platforms.Count; i++)
        {
            for (int j = 0; j < _platforms.Count; j++)
            {
                if (i != j)
                {
                    if (Vector3.Distance(_platforms[i].transform.position, _platforms[j].transform.position) < 100)
                    {
                        if (!destroyIndex.Contains(i) && !destroyIndex.Contains(j))
                        {
                            destroyIndex.Add(i);
                        }
                    }
                }
            }
        }

        //remove from the highest index down so the remaining indices stay valid
        destroyIndex.Sort();
        destroyIndex.Reverse();

        foreach (int index in destroyIndex)
        {
            GameObject platformToDestroy = _platforms[index];
            _platforms.RemoveAt(index);
            Destroy(platformToDestroy);
        }
    }

    //find the closest platform in the inner ring and create a transition
    private void FindInterRingTransitions()
    {
        GameObject pOuter = _centerPlatform;

        //connect the platforms of the inner ring to the center platform
        for (int i = 0; i < _platformsDevidedInRings[0].Count; i++)
        {
            // Ring 0 has no inner ring, so each of its platforms is linked to the center. The
            // lines are drawn for 10 seconds.
            Debug.DrawLine(_platformsDevidedInRings[0][i].transform.position, _centerPlatform.transform.position, Color.green, 10);
        }

        for (int ring = 1; ring < _platformsDevidedInRings.Count; ring++)
        {
            for (int platform = 0; platform < _platformsDevidedInRings[ring].Count; platform++)
            {
                pOuter = _platformsDevidedInRings[ring][platform];

                // Starts from index 0 of the inner ring and switches only to a strictly closer
                // platform, so a tie keeps the earlier one.
                GameObject pClosest = _platformsDevidedInRings[ring - 1][0];

                for (int innerPlatform = 0; innerPlatform < _platformsDevidedInRings[ring - 1].Count; innerPlatform++)
                {
                    if (Vector3.Distance(pOuter.transform.position,
                            _platformsDevidedInRings[ring - 1][innerPlatform].transform.position) <
                        Vector3.Distance(pOuter.transform.position, pClosest.transform.position))
                    {
                        pClosest = _platformsDevidedInRings[ring - 1][innerPlatform];
                    }
                }
                Debug.DrawLine(pClosest.transform.position, pOuter.transform.position, Color.green, 10);
            }
        }
    }

    //find the closest 2 platforms for each platform
    private void FindTransitions()
    {
        // Maps each platform index to the neighbours it drew a line to. This map lives only inside
        // this method.
        Dictionary<int, List<int>> connections = new Dictionary<int, List<int>>();

        for (int i = 0; i < _platforms.Count; i++)
        {
            // The other platforms are keyed by distance, so the first two entries are the two
            // nearest. This needs at least three platforms.
            SortedDictionary<float, int> sortedDist = new SortedDictionary<float, int>();
            List<int> neighbours = new List<int>();

            for (int j = 0; j < _platforms.Count; j++)
            {
                if (i != j)
                {
                    sortedDist.Add(Vector3.Distance(_platforms[i].transform.position, _platforms[j].transform.position), j);
                }
            }

            KeyValuePair<float, int> closest = sortedDist.ElementAt(0);
            KeyValuePair<float, int> closest2 = sortedDist.ElementAt(1);

            // A neighbour is linked only if it has not already linked back to i, so an edge found
            // from both ends is drawn once. Only earlier indices have entries at this point.
            if (!connections.ContainsKey(closest.Value) ||
                !connections[closest.Value].Contains(i))
            {
                neighbours.Add(closest.Value);
                Debug.DrawLine(_platforms[i].transform.position, _platforms[closest.Value].transform.position,
                    Color.red, 10);
            }

            if (!connections.ContainsKey(closest2.Value) ||
                !connections[closest2.Value].Contains(i))
            {
                neighbours.Add(closest2.Value);
                Debug.DrawLine(_platforms[i].transform.position, _platforms[closest2.Value].transform.position,
                    Color.red, 10);
            }

            connections.Add(i, neighbours);
        }
    }

    private void AddRandomOffset(GameObject platform)
    {
        // With the default 50, Next(-50, 50) / 10 gives -5.0 to 4.9 in 0.1 steps. The yaw turn
        // below is -30 to 29 degrees.
        float xOffset = _rnd.Next(_xOffset * -1, _xOffset) / 10.0f;
        float yOffset = _rnd.Next(_yOffset * -1, _yOffset) / 10.0f;
        float zOffset = _rnd.Next(_zOffset * -1, _zOffset) / 10.0f;
        Vector3 offset = new Vector3(xOffset, yOffset, zOffset);

        platform.transform.position += offset;
        platform.transform.Rotate(Vector3.up, _rnd.Next(-30, 30));
    }
}
