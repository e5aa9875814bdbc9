/*
 * Moves a Rigidbody toward a looping list of path points at a fixed speed each frame, and can also
 * spin it about Y at 100 degrees per second.
 */
using UnityEngine;

public class MoveObjectsController : MonoBehaviour
{
    [Header("Movement")]
    [SerializeField]
    private bool _move = true;
    [SerializeField]
    private bool _rotate = true;
    [SerializeField]
    private float _movementSpeed = 20f;

    [SerializeField]
    private Transform[] _path;

    private Rigidbody _rb;

    private int _currentTargetID;

    Vector3 m_EulerAngleVelocity;


    void Start()
    {
        m_EulerAngleVelocity = new Vector3(0, 100, 0);
        _rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (_move)
        {
            MoveAlongPath();
        }
    }

    void MoveAlongPath()
    {
        Vector3 distance = _path[_currentTargetID].position - transform.position;

        // Each frame steps _movementSpeed × deltaTime toward the target, e.g. 20 × 0.02 = 0.4
        // units.
        _rb.MovePosition(transform.position + distance.normalized * _movementSpeed * Time.deltaTime);

        Quaternion deltaRotation = Quaternion.Euler(m_EulerAngleVelocity * Time.deltaTime);

        if (_rotate)
        {
            _rb.MoveRotation(_rb.rotation * deltaRotation);
        }

        // Within 4 units the next point becomes the target, wrapping to index 0 after the last, so
        // the path repeats.
        if(distance.magnitude < 4)
        {
            _currentTargetID++;
            if(_currentTargetID == _path.Length)
            {
                _currentTargetID = 0;
            }
        }
    }
}
