/*
 * Coordinates one swarm from the parent object of its boids. Boids register in their Start.
 * Leaders report their position, and GetNewSwarmTarget then picks the entry of BoidsManager's
 * shared SwarmTargets list nearest that position. Followers read SwarmTarget to steer, and a null
 * target makes them steer forward like leaders.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwarmManager : MonoBehaviour
{
    [SerializeField] private int _swarmID;
    [SerializeField] private GameObject _swarmTarget;

    private Vector3 _lastLeaderPos;

    private List<Boid> _boids;

    public GameObject SwarmTarget
    {
        get { return _swarmTarget; }
    }

    public int SwarmID
    {
        get { return _swarmID; }
    }

    void Awake()
    {
        _boids = new List<Boid>();
    }

    public void GetNewSwarmTarget()
    {
        if (BoidsManager.Instance.SwarmTargets.Count == 0)
        {
            _swarmTarget = null;
            return;
        }

        // Starts from the first entry and replaces it only with a strictly closer one, so ties
        // keep the earlier entry.
        GameObject newTarget = BoidsManager.Instance.SwarmTargets[0];

        foreach (GameObject swarmTarget in BoidsManager.Instance.SwarmTargets)
        {
            if (Vector3.Distance(swarmTarget.transform.position, _lastLeaderPos) < Vector3.Distance(newTarget.transform.position, _lastLeaderPos)) 
            {
                newTarget = swarmTarget;
            }
        }

        _swarmTarget = newTarget;
    }

    public void RegisterBoid(Boid boid)
    {
        _boids.Add(boid);
    }

    public Vector3 GetCenterOfWholeFlock()
    {
        Vector3 center = Vector3.zero;

        foreach (Boid boid in _boids)
        {
            center += boid.transform.position;
        }
        center /= _boids.Count;

        // Averages the flock centre with the target; a centre at (0,0,0) and a target at (10,0,0)
        // give (5,0,0).
        center += _swarmTarget.transform.position;
        center /= 2;

        return center;
    }

    public void SetLastLeaderPos(Vector3 lastPos)
    {
        _lastLeaderPos = lastPos;
    }


}
