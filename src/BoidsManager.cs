/*
 * Scene-wide singleton that holds the boid tuning values, the leader and follower materials, and
 * the list of swarm targets, exposed through read-only properties. Boids read these values every
 * physics step. SwarmManager picks targets from the list, and RemoveSwarmTarget changes that same
 * list, so removals are seen by every swarm.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoidsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; it is null before then, so boids reading Instance in Start depend on this
    /// Awake having run first.
    /// </summary>
    private static BoidsManager s_instance;

    public static BoidsManager Instance
    {
        get { return s_instance; }
    }

    [Header("Boids Settings")]
    [SerializeField] private float _minSpeed = 0.1f;
    [SerializeField] private float _leaderMinSpeed = 0.1f;
    [SerializeField] private float _maxSpeed = 5;
    /// <summary>
    /// Upper limit on the magnitude of each steering vector from SteerTowards.
    /// </summary>
    [SerializeField] private float _maxSteerForce = 8;
    /// <summary>
    /// Layers that boid raycasts skip; boids pass its bitwise complement as the ray mask.
    /// </summary>
    [SerializeField] private LayerMask _ignoreLayer = 0;

    [Header("Weights")]
    [SerializeField] private float _targetWeight = 1;
    [SerializeField] private float _seperationWeight = 1;
    [SerializeField] private float _cohesionWeight = 1;
    [SerializeField] private float _alignmentWeight = 1;
    [SerializeField] private float _collisionAvoidanceWeight = 1;

    /// <summary>
    /// Candidate targets; SwarmManager chooses the one nearest its last leader position, and the
    /// property hands out this same list instance.
    /// </summary>
    [SerializeField] private List<GameObject> _swarmTargets;

    [Header("Materials")]
    [SerializeField] private Material _red;
    [SerializeField] private Material _yellow;


    public float MinSpeed
    {
        get { return _minSpeed; }
    }
    public float LeaderMinSpeed
    {
        get { return _leaderMinSpeed; }
    }
    public float MaxSpeed
    {
        get { return _maxSpeed; }
    }
    public float MaxSteerForce
    {
        get { return _maxSteerForce; }
    }
    public float TargetWeight
    {
        get { return _targetWeight; }
    }
    public float SeperationWeight
    {
        get { return _seperationWeight; }
    }
    public float CohesionWeight
    {
        get { return _cohesionWeight; }
    }
    public float AlignmentWeight
    {
        get { return _alignmentWeight; }
    }
    public float CollisionAvoidanceWeight
    {
        get { return _collisionAvoidanceWeight; }
    }
    public List<GameObject> SwarmTargets
    {
        get { return _swarmTargets; }
    }
    public Material Red
    {
        get { return _red; }
    }
    public Material Yellow
    {
        get { return _yellow; }
    }
    public LayerMask IgnoreLayerMask
    {
        get { return _ignoreLayer; }
    }

    private void Awake()
    {
        // A second instance destroys only its own component and leaves the first instance active.
        if (s_instance != null && s_instance != this)
        {
            Destroy(this);
        } else
        {
            s_instance = this;
        }
    }

    public void RemoveSwarmTarget(GameObject target)
    {
        // List.Remove does nothing if the object is not in the list.
        _swarmTargets.Remove(target);
    }
}
