using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// One layer of the level: rings of platforms around a centre platform, overlapping platforms
/// removed and transitions between the rings, as TestMapGenerator prototypes it. Platforms and
/// transitions become children of this object.
/// </summary>
public class Layer : MonoBehaviour
{
    private float _angle;

    private List<GameObject> _platforms = new List<GameObject>();
    private Dictionary<int, List<GameObject>> _platformsDevidedInRings = new Dictionary<int, List<GameObject>>();

    private GameObject _centerPlatform;

    //generates one layer around the center platform
    public void GenerateLayer(GameObject centerPlatform, int countMin, int countMax, float outDistance,
        float outDistanceIncrease, int angleMin, int angleMax, Vector3 offset, bool isLastLayer)
    {
        Random rnd = MapGenerator.s_instance.Rnd;
        _centerPlatform = centerPlatform;

        int count = rnd.Next(countMin, countMax);
        int platformsGenerated = 0;
        int ringIndex = 0;

        //runs until the necesary amount of platforms is generated
        while (platformsGenerated < count)
        {
            //keep track of the platforms in each ring to check for transitions later on
            List<GameObject> platformsInThisRing = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                GameObject platform = Instantiate(MapGenerator.s_instance.GetRandomPlatformPrefab());
                platform.transform.position = centerPlatform.transform.position +
                                              (centerPlatform.transform.forward * outDistance);

                //rotate platform around the center platform
                platform.transform.RotateAround(centerPlatform.transform.position, transform.up, _angle);

                AddRandomOffset(platform, offset);
                platform.transform.parent = transform;

                _platforms.Add(platform);
                platformsInThisRing.Add(platform);

                _angle += rnd.Next(angleMin, angleMax);

                platformsGenerated++;

                // Passing 360 degrees closes the ring.
                if (_angle > 360)
                {
                    break;
                }
            }

            _platformsDevidedInRings.Add(ringIndex, platformsInThisRing);
            ringIndex++;

            //next ring is further away from the center
            outDistance += outDistanceIncrease;
            _angle = rnd.Next(angleMin, angleMax);
            angleMin += 10;
            angleMax += 10;
        }

        RemoveOverlappingPlatforms();
        FindInterRingTransitions();

        if (isLastLayer)
        {
            GameObject winObject = Instantiate(MapGenerator.s_instance.WinObject);
            winObject.transform.position = GetLastPlatform().transform.position;
            winObject.transform.parent = transform;
        }
    }

    public GameObject GetLastPlatform()
    {
        return _platforms[_platforms.Count - 1];
    }

    //checks if platforms are overlapping and destroys them, also out of their ring
    private void RemoveOverlappingPlatforms()
    {
        List<int> destroyIndex = new List<int>();
        for (int i = 0; i < _platforms.Count; i++)
        {
            for (int j = 0; j < _platforms.Count; j++)
            {
                if (i != j && Vector3.Distance(_platforms[i].transform.position, _platforms[j].transform.position) < 100)
                {
                    if (!destroyIndex.Contains(i) && !destroyIndex.Contains(j))
                    {
                        destroyIndex.Add(i);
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

            foreach (List<GameObject> ring in _platformsDevidedInRings.Values)
            {
                ring.Remove(platformToDestroy);
            }

            Destroy(platformToDestroy);
        }
    }

    //connects the inner ring to the center and every outer platform to the closest platform of the ring inside it
    private void FindInterRingTransitions()
    {
        for (int i = 0; i < _platformsDevidedInRings[0].Count; i++)
        {
            CreateTransition(_platformsDevidedInRings[0][i], _centerPlatform);
        }

        for (int ring = 1; ring < _platformsDevidedInRings.Count; ring++)
        {
            foreach (GameObject pOuter in _platformsDevidedInRings[ring])
            {
                GameObject pClosest = _platformsDevidedInRings[ring - 1][0];

                foreach (GameObject innerPlatform in _platformsDevidedInRings[ring - 1])
                {
                    if (Vector3.Distance(pOuter.transform.position, innerPlatform.transform.position) <
                        Vector3.Distance(pOuter.transform.position, pClosest.transform.position))
                    {
                        pClosest = innerPlatform;
                    }
                }

                CreateTransition(pClosest, pOuter);
            }
        }
    }

    /// <summary>
    /// Places a transition at the midpoint, turned to face the first platform, when the two are
    /// farther apart than MapGenerator's DistanceToSpawnTransition.
    /// </summary>
    private void CreateTransition(GameObject platform1, GameObject platform2)
    {
        Vector3 position1 = platform1.transform.position;
        Vector3 position2 = platform2.transform.position;

        if (Vector3.Distance(position1, position2) > MapGenerator.s_instance.DistanceToSpawnTransition)
        {
            GameObject transition = Instantiate(MapGenerator.s_instance.GetRandomTransitionPrefab());
            transition.transform.position = (position1 + position2) / 2;
            transition.transform.LookAt(position1);
            transition.transform.parent = transform;
        }
    }

    private void AddRandomOffset(GameObject platform, Vector3 offset)
    {
        // Up to offset / 10 on each axis, and a yaw between -30 and 29 degrees.
        Random rnd = MapGenerator.s_instance.Rnd;
        float xOffset = rnd.Next((int)offset.x * -1, (int)offset.x) / 10.0f;
        float yOffset = rnd.Next((int)offset.y * -1, (int)offset.y) / 10.0f;
        float zOffset = rnd.Next((int)offset.z * -1, (int)offset.z) / 10.0f;

        platform.transform.position += new Vector3(xOffset, yOffset, zOffset);
        platform.transform.Rotate(Vector3.up, rnd.Next(-30, 30));
    }
}
