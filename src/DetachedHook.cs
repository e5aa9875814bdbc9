using UnityEngine;

/// <summary>
/// The line a detached hook leaves behind: its cube is stretched from one contact point to the
/// other, and a Rigidbody that either point hangs on is pulled toward the other point.
/// </summary>
public class DetachedHook : MonoBehaviour
{
    private GameObject _contactPoint1;
    private GameObject _contactPoint2;
    private float _hookPullSpeed = 1;

    void Update()
    {
        Vector3 first = _contactPoint1.transform.position;
        Vector3 second = _contactPoint2.transform.position;

        transform.position = (first + second) / 2;
        transform.LookAt(second);
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, Vector3.Distance(first, second));

        PullTowards(_contactPoint1, second);
        PullTowards(_contactPoint2, first);
    }

    private void PullTowards(GameObject contactPoint, Vector3 target)
    {
        Rigidbody rb = contactPoint.transform.parent.GetComponent<Rigidbody>();

        if (rb != null)
        {
            // Same rule as GrapplingHookController.PullObjectToPlayer: offset x deltaTime x pull speed x 100.
            rb.AddForce((target - contactPoint.transform.position) * Time.deltaTime * _hookPullSpeed * 100);
        }
    }

    public void SetContactPoints(GameObject first, GameObject second)
    {
        _contactPoint1 = first;
        _contactPoint2 = second;
        // The line is no surface: a solid box would block the body it pulls.
        GetComponent<Collider>().isTrigger = true;
    }

    public void SetHookPullSpeed(float speed)
    {
        _hookPullSpeed = speed;
    }
}
