using JetBrains.Annotations;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// Singleton scene component that builds every layer in Awake, so the layers exist before any Start
/// method runs.
/// </summary>
public class MapGenerator : MonoBehaviour
{
    public static MapGenerator s_instance;

    //min amount of platforms in the first layer
    [SerializeField] 
    private int _firstLayerPlatformCountMin = 15;
    //max amount of platforms in the first layer
    [SerializeField] 
    private int _firstLayerPlatformCountMax = 25;
    [SerializeField] 
    //amount of layers to generate
    private int _layerCount = 3;
    [SerializeField] 
    //platforms will be reduced by this amount per layer
    private int _platformDecreasePerLayer = 3;
    [SerializeField]
    private float _distanceBetweenLayer = 200f;
    [SerializeField]
    //distance of the first layer from 0
    private float _initialHeight = 100f;
    [SerializeField]
    private float _distanceToSpawnTransition = 60f;
    public float DistanceToSpawnTransition => _distanceToSpawnTransition;

    [Header("Circular Distribution")]
    [SerializeField]
    //distance of inner ring from center
    private float _outDistance = 200f;
    [SerializeField]
    //distance increase between each ring
    private float _outDistanceIncrease = 200f;
    [SerializeField]
    //min angle between platforms
    private int _angleMin = 60;
    [SerializeField]
    //max angle between between platforms
    private int _angleMax = 100;

    [Header("Platform Offset")]
    //max offset on the x axis
    [SerializeField]
    private int _xOffset = 100;
    [SerializeField]
    //max offset on the y axis
    private int _yOffset = 100;
    [SerializeField]
    //max offset on the z axis
    private int _zOffset = 100;
    /// <summary>
    /// Built from the int offset fields; each call makes a new Vector3.
    /// </summary>
    public Vector3 Offset => new Vector3(_xOffset, _yOffset, _zOffset);
    public float DistanceBetweenLayer => _distanceBetweenLayer;

    //all layers
    private List<Layer> _layer = new List<Layer>();

    [Header("Platforms")]
    [SerializeField] 
    private GameObject[] _platformPrefabs;
    [SerializeField] 
    private GameObject _startPlatform;
    [SerializeField] 
    private GameObject[] _transitionPrefabs;

    private Random _rnd = new Random();
    /// <summary>
    /// Other scripts draw from this same Random, so every random choice shares one sequence.
    /// </summary>
    public Random Rnd => _rnd;

    [Header("")]
    [SerializeField]
    private GameObject _winObject;
    public GameObject WinObject => _winObject;

    private GameObject _firstPlatform;
    //first platform of layer 1
    public GameObject FirstPlatform => _firstPlatform;


    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
        else
        {
            Debug.LogWarning("MapGenerator already exists!");
        }

        // This runs even when another instance already holds s_instance, so a second generator
        // builds a second map.
        GenerateMap();
    }

    //generate map of all layers
    public void GenerateMap()
    {
        //set the height of the first layer
        float height = _initialHeight;
        //the number of platforms in each layer is decreased
        int firstMin = _firstLayerPlatformCountMin;
        int firstMax = _firstLayerPlatformCountMax;
        //the center platform rotation alternates between layers
        float startRot = 0;

        for (int i = 0; i < _layerCount; i++)
        {
            GameObject centerPlatform;

            //if the layer is 0, then the start platform is used
            if (i == 0)
            {
                centerPlatform = _firstPlatform = Instantiate(_startPlatform);
            }
            //otherwise a random platform is used
            else
            {
                centerPlatform = Instantiate(GetRandomPlatformPrefab());
            }

            //apply the rotation to the center platform
            centerPlatform.transform.rotation = Quaternion.Euler(0, startRot, 0);
            //change the rotation of the center platform for the next layer
            if (startRot == 0)
            {
                startRot = 180;
            }
            else
            {
                startRot = 0;
            }

            Layer newLayer;

            //if its not the first layer, the center platform is positioned above the last platform of the previous layer
            if (i > 0)
            {
                // The X and Z come from the previous layer's last platform and only Y is replaced.
                // With the defaults the layer heights are 100, 300, 500.
                Vector3 centerPos = _layer[i - 1].GetLastPlatform().transform.position;
                centerPos.y = height;
                centerPlatform.transform.position = centerPos;
            }
            else
            {
                centerPlatform.transform.position = new Vector3(0, height, 0);
            }

            //next center platform will be higher up
            height += _distanceBetweenLayer;

            newLayer = new GameObject("Layer" + i).AddComponent<Layer>();

            // The last argument is true only for the final layer (i == _layerCount - 1).
            if (i < _layerCount - 1)
            {
                newLayer.GenerateLayer(centerPlatform, firstMin, firstMax, _outDistance,
                    _outDistanceIncrease, _angleMin, _angleMax, Offset, false);
            }
            else
            {
                newLayer.GenerateLayer(centerPlatform, firstMin, firstMax, _outDistance,
                    _outDistanceIncrease, _angleMin, _angleMax, Offset, true);
            }
            _layer.Add(newLayer);

            // Nothing clamps these values. With the defaults the ranges are 15–25, 12–22 and 9–19,
            // and more layers keep lowering them by 3 each time.
            firstMin -= _platformDecreasePerLayer;
            firstMax -= _platformDecreasePerLayer;
        }
    }

    /// <summary>
    /// Random.Next excludes its upper bound, so every index from 0 to Length - 1 can be picked. An
    /// empty array throws.
    /// </summary>
    public GameObject GetRandomPlatformPrefab()
    {
        return _platformPrefabs[_rnd.Next(0, _platformPrefabs.Length)];
    }

    public GameObject GetRandomTransitionPrefab()
    {
        return _transitionPrefabs[_rnd.Next(0, _transitionPrefabs.Length)];
    }
}
