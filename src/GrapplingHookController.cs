/*
 * Runs a grappling hook as a state machine from Update. Pressing the right mouse button raycasts
 * for an anchor and starts GROW, which stretches the parent's local z scale toward a single
 * contact-point object created in Start. Parenting that object to the hit transform makes it
 * follow the hit object. On arrival the state becomes pull-the-player, pull-the-object or hold.
 * Releasing the button, losing the anchor or detaching leads to SHRINK and back to NONE. Pressing
 * LeftShift while pulling spawns a DetachedHook cube between the old anchor and a new camera-ray
 * hit. The _parent transform is the rope and _parent.parent is the player origin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrapplingHookController : MonoBehaviour
{
    [SerializeField] private float _growSpeed = 1;
    [SerializeField] private float _hookPullSpeed = 1;
    [SerializeField] private float _hookMaxLength = 50;
    [SerializeField] private int _maxDetachCount = 3;


    [SerializeField] private float _forwardWeight = 0.5f;

    /// <summary>
    /// Current rope length, written into the parent's local z scale; 0.1 is the rest length.
    /// </summary>
    private float _size = 0.1f;

    private Transform _parent;
    private GameObject _contactPoint;

    /// <summary>
    /// Cleared when a shot fires and set again only when Shrink finishes, so a new shot cannot
    /// start before the rope is fully retracted.
    /// </summary>
    private bool _getContactPoint = true;
    /// <summary>
    /// True when the contact point is anchored to a hit object; it decides whether GROW ends by
    /// pulling or by retracting.
    /// </summary>
    private bool _hookAttached;

    private HookStates _state;

    /// <summary>
    /// Detached hook cubes in creation order; the oldest is destroyed once the count exceeds
    /// _maxDetachCount.
    /// </summary>
    private Queue<GameObject> _detachedHooks = new Queue<GameObject>();
    
    /// <summary>
    /// Toggled with the O key; when true, holding LeftShift as the rope arrives enters HoldHook
    /// instead of pulling.
    /// </summary>
    private bool useHold;

    public HookStates State
    {
        get { return _state; }
    }
    public GameObject ContactPoint
    {
        get { return _contactPoint; }
    }

    void Start()
    {
        _parent = transform.parent;
        _contactPoint = new GameObject("contactPoint");
    }

    void Update()
    {
        // While the game is paused, neither input nor hook movement is processed.
        if (GameManager.s_instance.Paused)
        {
            return;
        }

        CheckInputs();

        switch (_state)
        {
            case HookStates.GROW:
                Grow();
                break;
            case HookStates.SHRINK:
                Shrink();
                break;
            case HookStates.PULLTOWARDSOBJECT:
                PullTowardsObject();
                break;
            case HookStates.PULLOBJECTTOPLAYER:
                PullObjectToPlayer();
                break;
            case HookStates.HoldHook:
                holdHook();
                break;
            case HookStates.NONE:
                // At rest, the rope's pitch follows the camera, so the firing ray along
                // _parent.forward aims where the camera looks.
                _parent.localRotation = Quaternion.Euler(GameManager.s_instance.Camera.transform.rotation.eulerAngles.x, 0, 0);
                break;
        }
    }

    private void Grow()
    {
        _parent.localScale = new Vector3(_parent.localScale.x, _parent.localScale.y, _size);
        _parent.LookAt(_contactPoint.transform.position);

        // The rope grows _growSpeed units per second; with a speed of 1, reaching 50 units takes
        // 50 seconds.
        _size += Time.deltaTime * _growSpeed;

        // Arrival means the rope length has reached the distance to the anchor; the anchor's
        // "pullableObject" tag chooses between moving the object and moving the player.
        if (_hookAttached && _size >= Vector3.Distance(_parent.transform.position, _contactPoint.transform.position))
        {
            if (_contactPoint.transform.parent.CompareTag("pullableObject"))
            {
                if (Input.GetKey(KeyCode.LeftShift) && useHold)
                {
                    _state = HookStates.HoldHook;
                }
                else
                {
                    _state = HookStates.PULLOBJECTTOPLAYER;
                }
            } else
            {
                if (Input.GetKey(KeyCode.LeftShift) && useHold)
                {
                    _state = HookStates.HoldHook;
                }
                else
                {
                    _state = HookStates.PULLTOWARDSOBJECT;
                }
            }
        }
        else if (!_hookAttached && _size >= _hookMaxLength)
        {
            _state = HookStates.SHRINK;
        }
    }

    private void Shrink()
    {
        _parent.localScale = new Vector3(_parent.localScale.x, _parent.localScale.y, _size);
        _parent.LookAt(_contactPoint.transform.position);

        // The rope retracts at twice the grow speed, then snaps to 0.1, returns to NONE and allows
        // firing again.
        _size -= Time.deltaTime * _growSpeed * 2;
        if (_size <= 0.1f)
        {
            _state = HookStates.NONE;
            _size = 0.1f;
            _parent.localScale = new Vector3(_parent.localScale.x, _parent.localScale.y, _size);
            _getContactPoint = true;
            
        }
    }

    private void PullTowardsObject()
    {
        // An unparented contact point means the anchor was released, so the hook retracts.
        if (_contactPoint.transform.parent == null)
        {
            _state = HookStates.SHRINK;
            return;
        }

        // No force is applied within 2.5 units of the anchor, but the rope still tracks the
        // distance.
        if (Vector3.Magnitude(_contactPoint.transform.position - _parent.parent.transform.position) > 2.5f)
        {
            // Force is the offset to the anchor plus the camera forward scaled by that same
            // distance times _forwardWeight. Example: anchor 10 units away with weight 0.5 gives a
            // 10-unit offset plus 5 units along the view, then it is scaled by deltaTime, pull
            // speed and 100.
            Vector3 forceVector = (_contactPoint.transform.position - _parent.parent.transform.position) + GameManager.s_instance.Camera.transform.forward * (_contactPoint.transform.position - _parent.parent.transform.position).magnitude * _forwardWeight;
            GameManager.s_instance.characterRigidbody.AddForce(forceVector * Time.deltaTime * _hookPullSpeed * 100);
            Debug.DrawRay(GameManager.s_instance.characterRigidbody.transform.position, GameManager.s_instance.characterRigidbody.velocity);
        }
        _parent.LookAt(_contactPoint.transform.position);
        // The rope length follows the real distance while pulling, so the visual stays attached as
        // the player moves.
        _size = Vector3.Magnitude(_contactPoint.transform.position - _parent.parent.transform.position);
        _parent.localScale = new Vector3(_parent.localScale.x, _parent.localScale.y, _size);
    }

    private void PullObjectToPlayer()
    {
        if (_contactPoint.transform.parent == null)
        {
            _state = HookStates.SHRINK;
            return;
        }

        float dist = Vector3.Magnitude(_contactPoint.transform.position - _parent.parent.transform.position);
        // The object is pulled only while it is between 4 and 50 units away; outside that range it
        // is released and the hook retracts.
        if (dist > 4 && dist < 50) //try to avoid some weird behaviour when pulling a Block close to player
        {
            Vector3 moveDir = _parent.parent.transform.position - _contactPoint.transform.position;
            // Force toward the player, minus the camera forward scaled by the distance; it assumes
            // the anchored object has a Rigidbody.
            _contactPoint.transform.parent.GetComponent<Rigidbody>().AddForce((moveDir + GameManager.s_instance.Camera.transform.forward * -1 * moveDir.magnitude) * Time.deltaTime * _hookPullSpeed * 100);
            _parent.LookAt(_contactPoint.transform.position);
            _size = Vector3.Magnitude(_contactPoint.transform.position - _parent.parent.transform.position);
            _parent.localScale = new Vector3(_parent.localScale.x, _parent.localScale.y, _size);
        }
        else
        {
            _state = HookStates.SHRINK;
            _contactPoint.transform.parent = null;
        }

        
    }

    private void CheckInputs()
    {
        if (Input.GetKeyDown(KeyCode.O))
        {
            useHold = !useHold;
            Debug.Log("useHold switched " + useHold);
        }
            
        // Firing needs the rest state, a fresh right-click and a completed retraction.
        if(_state == HookStates.NONE && Input.GetMouseButtonDown(1) && _getContactPoint)
        {
            GetContactPoint();
            _getContactPoint = false;
            _state = HookStates.GROW;
        }

        // Releasing the right button in any active state frees the anchor and retracts the hook.
        if(_state == HookStates.GROW || _state == HookStates.PULLTOWARDSOBJECT || _state == HookStates.PULLOBJECTTOPLAYER || _state == HookStates.HoldHook)
        {
            if(Input.GetMouseButtonUp(1))
            {
                _state = HookStates.SHRINK;
                _contactPoint.transform.SetParent(null);
            }
        }

        // LeftShift pressed while pulling converts the current rope into a detached hook.
        if(_state == HookStates.PULLOBJECTTOPLAYER || _state == HookStates.PULLTOWARDSOBJECT)
        {
            if(Input.GetKeyDown(KeyCode.LeftShift))
            {
                Detach();
            }
        }
    }

    private void GetContactPoint()
    {
        // The ray starts at the player origin and follows the rope's aim up to max length. A
        // NotGrabbable hit is treated as a miss: the contact point is placed at max length ahead,
        // GROW aims there and then retracts.
        if(Physics.Raycast(_parent.parent.transform.position, _parent.transform.forward, out RaycastHit hit, _hookMaxLength))
        {
            if(hit.transform.gameObject.layer != LayerMask.NameToLayer("NotGrabbable"))
            {
                _contactPoint.transform.position = hit.point;
                _contactPoint.transform.SetParent(hit.transform);
                _hookAttached = true;
            } else
            {
                _contactPoint.transform.position = _parent.transform.position + (_parent.transform.forward * _hookMaxLength);
                _hookAttached = false;
            }
        } else
        {
            _contactPoint.transform.position = _parent.transform.position + (_parent.transform.forward * _hookMaxLength);
            _hookAttached = false;
        }

        
    }

    private void Detach()
    {
        GameObject tmpContactPoint1;
        GameObject tmpContactPoint2;

        // A detach happens only if the camera ray hits something within max length; otherwise the
        // hook keeps its state.
        if (Physics.Raycast(_parent.parent.transform.position, GameManager.s_instance.Camera.transform.forward, out RaycastHit hit, _hookMaxLength))
        {
            // Two new anchors are made, one copying the current anchor on the same object and one
            // at the camera hit on the hit object, so each follows its own object.
            tmpContactPoint1 = new GameObject("ContactPoint1");
            tmpContactPoint1.transform.position = _contactPoint.transform.position;
            tmpContactPoint1.transform.SetParent(_contactPoint.transform.parent);
            tmpContactPoint2 = new GameObject("ContactPoint2");
            tmpContactPoint2.transform.position = hit.point;
            tmpContactPoint2.transform.SetParent(hit.transform);
        } else
        {
            return;
        }
        

        // The cube receives both anchors and the pull speed; the hook itself then frees its anchor
        // and retracts.
        GameObject detachedHook = GameObject.CreatePrimitive(PrimitiveType.Cube);
        detachedHook.tag = "detachedHook";
        DetachedHook hookScript = detachedHook.AddComponent<DetachedHook>();
        hookScript.SetContactPoints(tmpContactPoint1, tmpContactPoint2);
        hookScript.SetHookPullSpeed(_hookPullSpeed);

        _state = HookStates.SHRINK;
        _contactPoint.transform.SetParent(null);
        _detachedHooks.Enqueue(detachedHook);

        // With a maximum of 3, the fourth detach destroys the first cube; the null check skips
        // cubes that were already destroyed.
        if(_detachedHooks.Count > _maxDetachCount)
        {
            GameObject tmpHook = _detachedHooks.Dequeue();

            if(tmpHook != null)
            {
                Destroy(tmpHook);
            }
        }
    }

    private void holdHook()
    {
        _parent.LookAt(_contactPoint.transform.position);
        // Releasing LeftShift chooses the pull mode from the anchor's tag, in the same way GROW
        // does; while it is held, the hook only aims.
        if (!Input.GetKey(KeyCode.LeftShift))
        {
            if (_contactPoint.transform.parent.CompareTag("pullableObject"))
            {
                _state = HookStates.PULLOBJECTTOPLAYER;
            }
            else
            {
                _state = HookStates.PULLTOWARDSOBJECT;
            }
        }
        else
        {
            _state = HookStates.HoldHook;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // While growing without an anchor, touching a trigger casts an unlimited ray along the
        // rope and anchors at any grabbable hit as a fallback.
        if(_hookAttached || _state != HookStates.GROW)
        {
            return;
        }

        if(Physics.Raycast(_parent.transform.position, _parent.transform.forward, out RaycastHit hit))
        {
            if (hit.transform.gameObject.layer != LayerMask.NameToLayer("NotGrabbable"))
            {
                _contactPoint.transform.position = hit.point;
                _contactPoint.transform.SetParent(hit.transform);
                _hookAttached = true;
            }
        }
    }

    /// <summary>
    /// Unparenting the contact point makes either pull state retract on the next Update.
    /// </summary>
    public void ResetContactPoint()
    {
        _contactPoint.transform.SetParent(null);
    }
}
