/*
 * Spins and bobs a pickup above its spawn point. When the Player touches its trigger, it shows the
 * win screen and removes itself.
 */
using UnityEngine;
using Random = System.Random;

public class WinObject : MonoBehaviour
{
    [SerializeField]
    private float _rotationSpeed = 50f;

    [SerializeField]
    private float _upDownSpeed = 1.5f;
    [SerializeField]
    private float _upDownHeight = 3f;
    [SerializeField]
    private float _initialHeight = 7f;

    private Vector3 _initialPosition;


    void Start()
    {
        _initialPosition = transform.position;
        _initialPosition.y += _initialHeight;
    }

    void Update()
    {
        transform.Rotate(0, _rotationSpeed * Time.deltaTime, 0);

        _upDownPhase += Time.deltaTime * _upDownSpeed;
        // The height swings ±_upDownHeight around the raised base: 7 ± 3 gives 4 to 10 units above
        // spawn. One full bob takes 2π / 1.5 ≈ 4.2 seconds.
        transform.position = _initialPosition + new Vector3(0, Mathf.Sin(_upDownPhase) * _upDownHeight, 0);
    }
    private float _upDownPhase;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            UIManager.s_instance.ShowWinScreen();
            Destroy(gameObject);
        }
    }
}
