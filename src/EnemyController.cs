using UnityEngine;

/// <summary>
/// Enemy health: destroyed at zero or below. Touching the player costs the player one point.
/// </summary>
public class EnemyController : MonoBehaviour
{
    [SerializeField] private float _health = 10;

    public void TakeDamage(float damage)
    {
        _health -= damage;

        if (_health <= 0)
        {
            Destroy(gameObject);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<MainCharacterController>().TakeDamage(1);
        }
    }
}
