/*
 * Turns three input axes into a torque vector (yaw to y, roll to z, pitch to x) and applies it to
 * rotatableObject every frame. In Point mode the object spins in place, in its own space, in world
 * space, or in relativeObject's frame. In Orbital mode it turns around orbitCenterObject and is
 * then placed distance behind that center. CreateOrbitCenter makes a helper transform to act as
 * the center, and OnDestroy removes it.
 */
using UnityEngine;

public class MController_Rotator : MControllerBase
{
    public enum RotationType
    {
        Point,
        Orbital
    }

    public enum PointRotationRelativeSpace
    {
        Self,
        World,
        Object
    }

    public string axis_RotateYaw = "yaw";
    public string axis_RotateRoll = "roll";
    public string axis_RotatePitch = "pitch";
    /// <summary>
    /// Multiplied into the torque component by component with Vector3.Scale. The result is applied
    /// as degrees on each frame, without Time.deltaTime.
    /// </summary>
    public Vector3 speedRotate = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Keeps the last value received for each axis until that axis sends a new one.
    /// </summary>
    [SerializeField] private Vector3 torque;

    public Transform rotatableObject;
    public RotationType rotationType = RotationType.Point;
    public PointRotationRelativeSpace relativeTo = PointRotationRelativeSpace.Self;
    public Transform relativeObject;
    public enum OrbitalRotationType
    {
        Self,
        WorldTop,
        ObjectTop
    }
    public OrbitalRotationType orbitalRotationType = OrbitalRotationType.Self;
    public float distance = 1f;
    public Transform orbitCenterObject;
    [SerializeField] Transform additionalObject;

    protected override string[] axies_
    {
        get
        {
            return new string[]
            {
                axis_RotateYaw,
                axis_RotateRoll,
                axis_RotatePitch,
            };
        }
    }

    /// <summary>
    /// Values are stored without scaling. An axis name that matches none of the three fields is
    /// ignored.
    /// </summary>
    public override void SetAxisValue(string axisName, float value)
    {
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

    // Update is called once per frame
    void Update()
    {
        if (rotatableObject)
        {
            Space space = Space.Self;
            Vector3 vRotate = torque;

            switch (rotationType)
            {
                case RotationType.Point:
                    switch (relativeTo)
                    {
                        case PointRotationRelativeSpace.Self:
                            break;
                        case PointRotationRelativeSpace.World:
                            space = Space.World;
                            break;
                        case PointRotationRelativeSpace.Object:
                            if (relativeObject)
                            {
                                space = Space.World;
                                // MultiplyVector applies relativeObject's rotation and scale, so a
                                // scaled relativeObject also scales the rotation amount.
                                vRotate = relativeObject.localToWorldMatrix.MultiplyVector(torque);
                            }
                            else
                            {
                                // With no relativeObject, the object does not rotate and the error
                                // is logged again on every frame.
                                vRotate = Vector3.zero;
                                Debug.LogError("relativeObject is missing!", this);
                            }
                            break;
                    }
                    rotatableObject.Rotate(Vector3.Scale(vRotate, speedRotate), space);
                    break;
                case RotationType.Orbital:
                    // Without a center object, Orbital mode does nothing at all.
                    if (orbitCenterObject)
                    {
                        switch (orbitalRotationType)
                        {
                            case OrbitalRotationType.Self:
                                // Here space is still Space.Self, so the object only spins. The
                                // line after this switch then moves it onto the orbit.
                                rotatableObject.Rotate(Vector3.Scale(vRotate, speedRotate), space);
                                break;
                            case OrbitalRotationType.WorldTop:
                                // Pitch turns around the object's own right axis through the
                                // center, then yaw turns around world up. Roll (torque.z) is not
                                // used in this mode.
                                rotatableObject.RotateAround(orbitCenterObject.position, rotatableObject.right, vRotate.x * speedRotate.x);
                                rotatableObject.RotateAround(orbitCenterObject.position, Vector3.up, vRotate.y * speedRotate.y);
                                break;
                            case OrbitalRotationType.ObjectTop:
                                // No rotation is applied, but the object is still moved to the
                                // orbit position below.
                                break;
                        }

                        // Places the object distance behind the center along its forward axis, so
                        // it faces the center. With distance 1, the center at the origin and
                        // forward (0,0,1), the position becomes (0,0,-1).
                        rotatableObject.position = orbitCenterObject.position + rotatableObject.forward * -distance;
                    }
                    break;
            }

        }
    }

    public void CreateOrbitCenter()
    {
        // The helper is created only once. Later calls just move the existing one.
        if (!additionalObject)
        {
            additionalObject = new GameObject("orbital center for " + gameObject.name).transform;
        }

        // Puts the center distance ahead of the object, matching where Update keeps the object,
        // distance behind the center. rotatableObject must be assigned.
        additionalObject.position = rotatableObject.position + rotatableObject.forward * distance;
        orbitCenterObject = additionalObject;
    }

    private void OnDestroy()
    {
        // Destroys whatever additionalObject refers to, including a transform assigned in the
        // inspector.
        if (additionalObject)
        {
            Destroy(additionalObject.gameObject);
        }
    }
}
