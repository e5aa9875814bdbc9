/*
 * Damages enemies it hits while moving faster than 3 units per second, scaled by speed, mass and
 * _damageMultiplier; e.g. speed 10, mass 2 and multiplier 0.5 deal 10.
 */
using UnityEngine;

public class PullableObject : MonoBehaviour
{
    Rigidbody _rigidbody;
    
    [Range(0.0f, 1.0f)]
    [SerializeField] 
    private float _damageMultiplier = 0.5f;
    // Start is called before the first frame update
    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.CompareTag("enemy"))
        {
            if(_rigidbody.velocity.magnitude > 3)
                collision.transform.GetComponent<EnemyController>().TakeDamage(_rigidbody.velocity.magnitude * _rigidbody.mass * _damageMultiplier);
        }
    }
}
