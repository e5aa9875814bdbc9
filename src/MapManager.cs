/*
 * Builds a stacked grid map when the scene starts. Start creates the root "Map" object and the
 * shared _random, then CreateMap adds one child object per layer, each _layerDistance higher than
 * the last. CreateLayer fills each layer with a grid of random platform prefabs and places random
 * transition prefabs midway between neighbouring platforms. Because _random and _map are only set
 * in Start, CreateMap must not run before it.
 */
using System;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    [SerializeField]
    private int _layers = 5;
    [SerializeField]
    private float _layerDistance = 100f;
    [SerializeField]
    private int _platformsX = 10;
    [SerializeField]
    private int _platformsZ = 10;
    [SerializeField]
    private float _platformsXDistance = 100f;
    [SerializeField]
    private float _platformsZDistance = 100f;

    [SerializeField]
    private GameObject[] _platformPrefabs;

    [SerializeField]
    private GameObject[] _transitionPrefabs;

    private System.Random _random;

    private GameObject _map;

    private void Start()
    {
        _random = new System.Random();
        _map = new GameObject("Map");
        CreateMap(_layers);
    }

    private void CreateMap(int layers)
    {
        float height = 0;

        for (int i = 0; i < layers; i++)
        {
            GameObject layerParent = new GameObject("Layer" + i);
            layerParent.transform.parent = _map.transform;

            CreateLayer(height, layerParent);
            height += _layerDistance;
        }
    }

    /// <summary>
    /// Walks the grid column by column along X, and along Z within each column. Every platform
    /// outside the final column gets a transition back to its previous Z neighbour and to the
    /// same-row platform of the previous column.
    /// </summary>
    private void CreateLayer(float height, GameObject layerParent)
    {
        //X and Z position of the first platform
        float x = 0 - _platformsXDistance * (_platformsX / 2);
        // Integer division centres the grid, as for x above: with 10 platforms at 100 spacing the
        // first sits at -500 and the last at +400.
        float z = 0 - _platformsZDistance * (_platformsZ / 2);
        // The j > 0 check means it is never read before a real platform is stored in it.
        GameObject previousPlatform = null;
        // For each Z index, this holds the platform from the most recent column, which gives the
        // X-direction neighbour for the next column.
        GameObject[] lastPlatformInEachRow = new GameObject[_platformsZ];

        for (int i = 0; i < _platformsX; i++)
        {
            for (int j = 0; j < _platformsZ; j++)
            {
                int rnd = _random.Next(0, _platformPrefabs.Length);
                GameObject platform = Instantiate(_platformPrefabs[rnd]);
                platform.transform.position = new Vector3(x, height, z);
                platform.transform.parent = layerParent.transform;

                if (i < _platformsX - 1)
                {
                    if (j > 0)
                    {
                        CreateTransition(previousPlatform.transform.position, platform.transform.position, layerParent);
                    }
                    if (i > 0)
                    {
                        CreateTransition(lastPlatformInEachRow[j].transform.position, platform.transform.position, layerParent);
                    }
                }

                lastPlatformInEachRow[j] = platform;
                previousPlatform = platform;
                z += _platformsZDistance;
            }

            // Z restarts at the first row for each new column.
            z = 0 - _platformsZDistance * (_platformsZ / 2);
            x += _platformsXDistance;
        }

        // After the loops this array holds the final column, so these calls remove that whole
        // column, which never received transitions.
        Destroy(previousPlatform);

        foreach (GameObject g in lastPlatformInEachRow)
        {
            Destroy(g);
        }
    }

    private void CreateTransition(Vector3 platform1, Vector3 platform2, GameObject layerParent)
    {
        // The transition sits at the midpoint: platforms at (0,h,0) and (100,h,0) give (50,h,0).
        // LookAt then turns its forward axis toward the first platform.
        Vector3 position = (platform1 + platform2) / 2;

        int random = _random.Next(0, _transitionPrefabs.Length);
        GameObject transition = Instantiate(_transitionPrefabs[random]);
        transition.transform.position = position;
        transition.transform.LookAt(platform1);
        transition.transform.parent = layerParent.transform;
    }
}
