/*
 * Moves and turns its own transform from six named input axes. Three set velocity and three set
 * torque, and each frame applies them in local space, scaled by frame time and the two speed
 * values.
 */
using UnityEngine;

public class MController_Simple : MControllerBase
{
    public string axis_MoveLeftRight = "horizontal";
    public string axis_MoveForwardBackward = "deep";
    public string axis_MoveUpDown = "vertical";
    public string axis_RotateYaw = "yaw";
    public string axis_RotateRoll = "roll";
    public string axis_RotatePitch = "pitch";
    public float speedMove = 10f;
    public float speedRotate = 100f;

    protected override string[] axies_
    {
        get
        {
            return new string[]
            {
                axis_MoveLeftRight,
                axis_MoveForwardBackward,
                axis_MoveUpDown,
                axis_RotateYaw,
                axis_RotateRoll,
                axis_RotatePitch,
            };
        }
    }

    /// <summary>
    /// Each value is kept until its axis sends another. An axis name that matches no field is
    /// ignored.
    /// </summary>
    public override void SetAxisValue(string axisName, float value)
    {
        if (axisName == axis_MoveLeftRight)
        {
            velocity.x = value;
        }
        else
        if (axisName == axis_MoveForwardBackward)
        {
            velocity.z = value;
        }
        else
        if (axisName == axis_MoveUpDown)
        {
            velocity.y = value;
        }
        else
        if (axisName == axis_RotateYaw)
        {
            torque.y = value;
        }
        else
        if (axisName == axis_RotateRoll)
        {
            torque.z = value;
        }
        else
        if (axisName == axis_RotatePitch)
        {
            torque.x = value;
        }
    }

    private Vector3 velocity;
    private Vector3 torque;

    // Update is called once per frame
    void Update()
    {
        // Translate and Rotate default to local space. With horizontal at 0.5 and speedMove 10,
        // the object moves 5 units per second along its own x axis.
        transform.Translate(velocity * Time.deltaTime * speedMove);
        transform.Rotate(torque * Time.deltaTime * speedRotate);
    }
}
