/*
 * Moves one flocking agent each physics step by adding up steering forces, then integrating
 * velocity, clamping speed and moving the transform. The forces are seeking the swarm target,
 * separation from neighbours, cohesion and alignment (followers only), and obstacle avoidance.
 * Neighbours are tracked through trigger enter and exit events on the "Boids" layer, and obstacles
 * found by a forward raycast set the avoidance direction. Shared tuning values come from the
 * BoidsManager singleton. The parent's SwarmManager supplies the target; leaders update its last
 * leader position and make it re-pick the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boid : MonoBehaviour
{
    /// <summary>
    /// Leaders skip cohesion and alignment, steer along their own forward, raycast for obstacles
    /// periodically, use LeaderMinSpeed, keep neighbours after they leave the trigger, and remove
    /// themselves from the shared target list when destroyed.
    /// </summary>
    [SerializeField] private bool _isLeader;
    [SerializeField] private bool _destoryAfterTime;

    /// <summary>
    /// Filled by OnTriggerEnter; entries can later be destroyed objects, which is why the force
    /// sums null-check each one.
    /// </summary>
    private List<GameObject> _visibleBoids;

    private Vector3 _velocity;
    /// <summary>
    /// Points from the last obstacle hit toward this boid; it is zero until a hit and again after
    /// leaving a non-boid trigger.
    /// </summary>
    private Vector3 _collisionDirection;
    private SwarmManager _swarmManager;
    /// <summary>
    /// Counts FixedUpdate calls so that a leader raycasts once every sixth step.
    /// </summary>
    private int _collisionCounter;

    void Start()
    {
        _visibleBoids = new List<GameObject>();
        _collisionDirection = Vector3.zero;
        // The starting speed is the midpoint of the range; for example, 0.1 and 5 give 2.55 along
        // the initial forward.
        float averageSpeed = (BoidsManager.Instance.MinSpeed + BoidsManager.Instance.MaxSpeed) / 2;
        _velocity = transform.forward * averageSpeed;
        // Start requires the parent to carry a SwarmManager, and BoidsManager.Instance must
        // already be set.
        _swarmManager = transform.parent.GetComponent<SwarmManager>();
        _swarmManager.RegisterBoid(this);

        MeshRenderer renderer = GetComponent<MeshRenderer>();

        if (_isLeader)
        {
            renderer.material = BoidsManager.Instance.Red;
        }
        else
        {
            renderer.material = BoidsManager.Instance.Yellow;
        }
    }

    void FixedUpdate()
    {
        Vector3 offsetForce = SteerToTarget();

        // The neighbour rules divide by the neighbour count, so they run only when at least one
        // neighbour is listed.
        if (_visibleBoids.Count != 0)
        {
            offsetForce += Seperation() * BoidsManager.Instance.SeperationWeight;

            if (!_isLeader)
            {
                offsetForce += Cohesion() * BoidsManager.Instance.CohesionWeight;
                offsetForce += Alignment() * BoidsManager.Instance.AlignmentWeight;
            }
        }

        if (_isLeader)
        {
            CheckCollision();
        }
        // When _collisionDirection is zero, its normalized form is zero, so this term becomes
        // ClampMagnitude(-_velocity), a drag opposing motion.
        offsetForce += SteerTowards(_collisionDirection) * BoidsManager.Instance.CollisionAvoidanceWeight;

        // Explicit Euler step: the force is treated as an acceleration over the fixed timestep.
        _velocity += offsetForce * Time.fixedDeltaTime;

        float speed = _velocity.magnitude;
        Vector3 direction = _velocity / speed;
        float minSpeed;

        if (_isLeader)
        {
            minSpeed = BoidsManager.Instance.LeaderMinSpeed;
        }
        else
        {
            minSpeed = BoidsManager.Instance.MinSpeed;
        }

        // For example, speed 7 with MaxSpeed 5 becomes 5, and a leader at 0.05 with LeaderMinSpeed
        // 0.1 becomes 0.1; the direction is kept.
        speed = Mathf.Clamp(speed, minSpeed, BoidsManager.Instance.MaxSpeed);
        _velocity = direction * speed;

        transform.position += _velocity * Time.fixedDeltaTime;
        transform.forward = direction;

        // A boid that drifts more than 200 units from its swarm parent is snapped back to the
        // parent's position.
        if (Vector3.Distance(transform.position, transform.parent.position) > 200)
        {
            transform.position = transform.parent.position;
        }
    }

    private void CheckCollision()
    {
        if(_collisionCounter >= 5)
        {
            // The ray reaches 50 units and hits every layer except those in IgnoreLayerMask,
            // because of the bitwise complement; a miss leaves the previous avoidance direction
            // unchanged.
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, 50, ~BoidsManager.Instance.IgnoreLayerMask))
            {
                _collisionDirection = transform.position - hit.point;
            }

            _collisionCounter = 0;
        } else
        {
            _collisionCounter++;
        }        
    }

    private Vector3 SteerTowards(Vector3 direction)
    {
        // Desired velocity at full MaxSpeed minus the current velocity, clamped to MaxSteerForce.
        // Example: velocity (0,0,5), direction (1,0,0), MaxSpeed 5 gives (5,0,-5), magnitude 7.07,
        // which stays under a limit of 8.
        return Vector3.ClampMagnitude(direction.normalized * BoidsManager.Instance.MaxSpeed - _velocity, BoidsManager.Instance.MaxSteerForce);
    }

    private Vector3 SteerToTarget()
    {
        Vector3 directionToTarget;

        // Followers steer toward the target. Leaders, and followers whose swarm has no target,
        // keep their heading; they report their position and make the swarm re-pick its nearest
        // target on every step.
        if(!_isLeader && _swarmManager.SwarmTarget != null)
        {
            directionToTarget = _swarmManager.SwarmTarget.transform.position - transform.position;
        } else
        {
            directionToTarget = transform.forward;
            _swarmManager.SetLastLeaderPos(transform.position);
            _swarmManager.GetNewSwarmTarget();
        }

        return SteerTowards(directionToTarget) * BoidsManager.Instance.TargetWeight;
    }

    private Vector3 Seperation()
    {
        if(this == null)
        {
            return Vector3.zero;
        }

        Vector3 seperation = Vector3.zero;
        foreach (GameObject boid in _visibleBoids)
        {
            if(boid != null)
            {
                seperation += transform.position - boid.transform.position;
            }
        }
        // Average offset away from the neighbours; only its direction matters, because
        // SteerTowards normalises it.
        seperation /= _visibleBoids.Count;
        return SteerTowards(seperation);
    }

    private Vector3 Cohesion()
    {
        Vector3 position = Vector3.zero;
        foreach (GameObject boid in _visibleBoids)
        {
            if (boid != null)
            {
                position += boid.transform.position;
            }
        }
        // The average neighbour position gives the local centre to steer toward.
        position /= _visibleBoids.Count;
        Vector3 directionToCenter = position - transform.position;
        return SteerTowards(directionToCenter);
    }

    private Vector3 Alignment()
    {
        Vector3 direction = Vector3.zero;
        foreach (GameObject boid in _visibleBoids)
        {
            if (boid != null)
            {
                direction += boid.transform.forward;
            }
        }
        // The average neighbour heading; SteerTowards turns it into a full-speed desired velocity.
        direction /= _visibleBoids.Count;
        return SteerTowards(direction);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Colliders tagged Player are ignored entirely, both as neighbours and as obstacles.
        if (other.CompareTag("Player"))
        {
            return;
        }

        if (other.gameObject.layer == LayerMask.NameToLayer("Boids"))
        {
            _visibleBoids.Add(other.gameObject);
        } else
        {
            // Any other collider entering the trigger causes an immediate forward raycast, without
            // waiting for the leader's step counter.
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, 50, ~BoidsManager.Instance.IgnoreLayerMask))
            {
                _collisionDirection = transform.position - hit.point;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Leaders never drop neighbours or clear avoidance on exit.
        if (_isLeader)
        {
            return;
        }

        if (other.gameObject.layer == LayerMask.NameToLayer("Boids"))
        {
            if (_visibleBoids.Contains(other.gameObject))
            {
                _visibleBoids.Remove(other.gameObject);
            }
                
        } else
        {
            // Leaving an obstacle's collider clears the avoidance direction, so the term falls
            // back to the drag described in FixedUpdate.
            _collisionDirection = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        // A destroyed leader's object is removed from the shared SwarmTargets list, and the swarm
        // re-picks the nearest remaining target from the leader's final position.
        if (_isLeader)
        {
            BoidsManager.Instance.RemoveSwarmTarget(gameObject);
            _swarmManager.SetLastLeaderPos(transform.position);
            _swarmManager.GetNewSwarmTarget();
        }
    }
}
