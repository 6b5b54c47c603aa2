using UnityEngine;

/// <summary>
/// Drives its car along the active circle while enabled.
/// </summary>
public class CarMovement : MonoBehaviour
{
    // Degrees of the circle per second.
    public float speed = 60;
    // Whether the car marks the road behind it.
    public bool reverseMarkMesh = true;

    private GameObject activeCircle;
    private float anglePosition;
    private bool clockwise;

    void FixedUpdate()
    {
        anglePosition += (clockwise ? speed : -speed) * Time.deltaTime;
        transform.position = activeCircle.GetComponent<Circle>().getPositionFromAngle(anglePosition);
        transform.localRotation = Quaternion.Euler(0, anglePosition, 0);
    }

    public void setActiveCircle(GameObject circle)
    {
        activeCircle = circle;
    }

    public GameObject getActiveCircle()
    {
        return activeCircle;
    }

    public void setAnglePosition(float angle)
    {
        anglePosition = angle;
    }

    public void changeClockwise(bool clockwise)
    {
        this.clockwise = clockwise;
    }

    public void deactivateReverseMarkMesh()
    {
        reverseMarkMesh = false;
    }
}
