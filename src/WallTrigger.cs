using UnityEngine;

/// <summary>
/// Trigger box on a child of the player, a little larger than the body, so it meets a surface
/// first. A mostly upward surface normal means ground, any other a wall; leaving means air.
/// </summary>
public class WallTrigger : MonoBehaviour
{
    public Vector3 wallNormal;

    private MainCharacterController _character;

    void Start()
    {
        _character = transform.parent.GetComponent<MainCharacterController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // Other triggers are no surfaces.
        if (other.isTrigger)
        {
            return;
        }

        Vector3 normal = (transform.parent.position - other.ClosestPoint(transform.parent.position)).normalized;

        if (normal.y > 0.5f)
        {
            _character.SetMovementState(MovementStates.ONGROUND);
        }
        else
        {
            wallNormal = normal;
            _character.SetMovementState(MovementStates.ONWALL);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.isTrigger)
        {
            _character.SetMovementState(MovementStates.INAIR);
        }
    }
}
