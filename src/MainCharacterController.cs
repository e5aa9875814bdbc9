/*
 * Controls the player through a Rigidbody. Update runs only while the game is not paused, and the
 * body is made kinematic during a pause. Each frame it reads WASD, F and Space, ticks the kick
 * cooldown, applies movement impulses, clamps velocity, and ends the game below y -50. Other
 * components set the movement state: in air halves the movement impulse, and on a wall it blocks
 * strafing, holds the fall at -0.1 until a wall jump, and pushes jumps off the WallTrigger normal.
 * Damage costs health and a UI heart, flashes a material, and is ignored for 0.15 seconds
 * afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainCharacterController : MonoBehaviour
{
    [SerializeField] private float _speed = 0.25f;
    [SerializeField] private float _jumpHeight = 100;
    [SerializeField] private Material _damageMat;
    [SerializeField] private Material _kickMat;

    [SerializeField] private WallTrigger _wallTrigger;

    [Header("Velocity Constraints")]
    [SerializeField] private float _horizontalVelMax = 25;
    [SerializeField] private float _minY = -10;
    [SerializeField] private float _maxY = 10;

    private Vector3 _movement = Vector3.zero;

    private Rigidbody _rigidbody;

    /// <summary>
    /// Jumps since the last ground contact; two are allowed, and a wall jump sets it to 1 so one
    /// air jump remains.
    /// </summary>
    private int _jumpCounter;
    private int _health = 5;

    private MeshRenderer _renderer;
    /// <summary>
    /// The original material is kept from Start and restored after the kick and damage flashes.
    /// </summary>
    private Material _mat;

    /// <summary>
    /// Seconds left before the next kick; exactly 0 means a kick is ready.
    /// </summary>
    private float _kickCooldown;
    private const float _kickCooldownDuration = 1;

    private MovementStates _movementState;
    /// <summary>
    /// Set by a wall jump so Move stops pinning vertical speed; cleared when ONWALL is entered
    /// again.
    /// </summary>
    private bool _wallJump;

    private bool _blockDamage;

    public MovementStates movementState
    {
        get { return _movementState; }
    }

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _renderer = GetComponent<MeshRenderer>();
        _mat = _renderer.material;
    }

    void Update()
    {
        if (GameManager.s_instance.Paused)
        {
            // A kinematic body freezes physics during a pause; it is switched back when play
            // resumes.
            if (!_rigidbody.isKinematic)
            {
                _rigidbody.isKinematic = true;
            }

            return;
        }
        else
        {
            if (_rigidbody.isKinematic)
            {
                _rigidbody.isKinematic = false;
            }
        }

        CheckInputs();
        UpdateCooldowns();
        Move();

        if (transform.position.y < -50)
        {
            Die();
        }
            
    }

    private void CheckInputs()
    {
        // Rebuilt each frame; Move normalizes it, so W alone and W+D both give magnitude 1 and
        // only the direction counts.
        _movement = Vector3.zero;

        if (Input.GetKey(KeyCode.W))
        {
            _movement += transform.forward * Time.deltaTime;
        }

        if (Input.GetKey(KeyCode.S))
        {
            _movement += transform.forward * Time.deltaTime * -1;
        }

        if (_movementState != MovementStates.ONWALL)
        {
            if (Input.GetKey(KeyCode.A))
            {
                _movement += transform.right * Time.deltaTime * -1;
            }

            if (Input.GetKey(KeyCode.D))
            {
                _movement += transform.right * Time.deltaTime;
            }
        } 

        // The check needs exactly 0, which UpdateCooldowns sets once the timer runs out.
        if(Input.GetKey(KeyCode.F) &&  _kickCooldown == 0)
        {
            _kickCooldown = _kickCooldownDuration;
            Kick();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Jump();
        }
    }

    private void Move()
    {
        if(_movementState == MovementStates.INAIR)
        {
            // In air the impulse is halved; for example, a speed of 0.25 becomes 0.125 each frame.
            _rigidbody.AddForce(_movement.normalized * _speed/2, ForceMode.Impulse);
        } else
        {
            _rigidbody.AddForce(_movement.normalized * _speed, ForceMode.Impulse);
        }

        ApplyVelocityConstraints();

        // On a wall before wall-jumping, vertical speed is forced to -0.1 after the clamp, giving
        // a slow slide.
        if (_movementState == MovementStates.ONWALL && !_wallJump)
        {
            _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, -0.1f, _rigidbody.velocity.z);
        }
    }

    private void ApplyVelocityConstraints()
    {
        // Horizontal speed is clamped as a 2D vector: (30, 40) has magnitude 50 and becomes (15,
        // 20) for a limit of 25; vertical speed is clamped separately.
        Vector2 vel = new Vector2(_rigidbody.velocity.x, _rigidbody.velocity.z);
        vel = Vector2.ClampMagnitude(vel, _horizontalVelMax);
        float newY = Mathf.Clamp(_rigidbody.velocity.y, _minY, _maxY);
        Vector3 newVelocity = new Vector3(vel.x, newY, vel.y);

        _rigidbody.velocity = newVelocity;
    }

    private void Jump()
    {
        if(_movementState == MovementStates.ONWALL)
        {
            _rigidbody.velocity = Vector3.zero;
            // The jump direction is up plus 0.75 times the wall normal, normalized; a normal of
            // (1,0,0) gives (0.6,0.8,0). Velocity is zeroed first so the push is the same every
            // time.
            _rigidbody.AddForce(Vector3.Normalize(Vector3.up + (_wallTrigger.wallNormal * 0.75f)) * _jumpHeight * 10);
            _jumpCounter = 1;
            _wallJump = true;
        }
        else if (_jumpCounter < 2)
        {
            // Zeroing vertical velocity gives the second jump full height even while falling.
            _rigidbody.velocity = new Vector3(_rigidbody.velocity.x, 0, _rigidbody.velocity.z);
            _rigidbody.AddForce(Vector3.up * _jumpHeight * 10);
            _jumpCounter++;
        }
        
    }

    private void UpdateCooldowns()
    {
        if(_kickCooldown > 0)
        {
            _kickCooldown -= Time.deltaTime;

            if(_kickCooldown <= 0)
            {
                _kickCooldown = 0;
            }
        }
    }

    private void Kick()
    {
        _renderer.material = _kickMat;
        StartCoroutine(ResetMaterial());

        Debug.DrawLine(transform.position, transform.position + transform.forward * 3, Color.red, 2);

        // Any Rigidbody within 3 units straight ahead gets a 25-unit impulse along the player's
        // forward.
        if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, 3))
        {
            Rigidbody rb = hit.transform.GetComponent<Rigidbody>();

            if(rb != null)
            {
                rb.AddForce(transform.forward * 25, ForceMode.Impulse);
            }
        }
    }


    void OnCollisionEnter(Collision collision)
    {
        // The jump count resets on any collision, but only while the state is ONGROUND.
        if(_jumpCounter > 0 && _movementState == MovementStates.ONGROUND)
        {
            _jumpCounter = 0;
        }
    }

    public void TakeDamage(int damage)
    {
        if (!_blockDamage)
        {
            // Further damage is blocked until BlockDamage clears the flag 0.15 seconds later.
            _blockDamage = true;
            StartCoroutine(BlockDamage());

            _health -= damage;
            UIManager.s_instance.RemoveHeart();
            _renderer.material = _damageMat;
            StartCoroutine(ResetMaterial());

            if (_health <= 0)
            {
                Die();
            }
        }
        
    }

    private IEnumerator ResetMaterial()
    {
        yield return new WaitForSeconds(0.15f);
        _renderer.material = _mat;
    }

    private IEnumerator BlockDamage()
    {
        yield return new WaitForSeconds(0.15f);
        _blockDamage = false;
    }

    private void Die()
    {
        UIManager.s_instance.ReturnToMainMenu();
    }

    public int GetHealth()
    {
        return _health;
    }

    /// <summary>
    /// Entering ONWALL clears _wallJump, so the wall slide applies again.
    /// </summary>
    public void SetMovementState(MovementStates state)
    {
        _movementState = state;

        if(_movementState == MovementStates.ONWALL)
        {
            _wallJump = false;
        }
    }
}
