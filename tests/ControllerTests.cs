/*
 * Exercises the scene7 controllers: per-owner input subscriptions, the simple controller's move
 * and turn, and the rotator in each rotation space and in orbital mode. Axis values are set by
 * host commands and are acted on when frames run. Position and direction checks go through the
 * base class's tolerance.
 */
using DockStation;
using UnityEngine;
using Xunit;

public class ControllerTests : SceneTest
{
    [Fact]
    public void InputManagerCallsOnChangesAndOnBeginEndAndUnsubscribesOneOwner()
    {
        Load("scene7");
        IInputManager input = (IInputManager)Find("InputManager").GetComponent<MInputManager>();
        object first = new object(), second = new object();
        string heard = "";
        // Two owners listen to yaw, but only the first also gets the begin and end events.
        input.SubscribeOnAxis("yaw", (axis, value) => heard += $"1:{axis}={value} ", first);
        input.SubscribeOnAxis("yaw", (axis, value) => heard += $"2:{axis}={value} ", second);
        input.SubscribeOnEvent("yaw", "onBegin", () => heard += "begin ", first);
        input.SubscribeOnEvent("yaw", "onEnd", () => heard += "end ", first);

        // Two frames at yaw 1 still give one report per subscriber, so axis callbacks follow value
        // changes, not frames; begin comes after the first non-zero value's callbacks and end
        // after the return to zero.
        Run("axis yaw 1", "frames 2", "axis yaw 0.5", "frames 1", "axis yaw 0", "frames 1");
        Assert.Equal("1:yaw=1 2:yaw=1 begin 1:yaw=0.5 2:yaw=0.5 1:yaw=0 2:yaw=0 end ", heard);

        heard = "";
        // Removing the first owner leaves the second owner's axis handler in place; end does not
        // fire because yaw never returns to zero.
        input.UnsubscribeFromAxis("yaw", first);
        input.UnsubscribeFromEvent("yaw", "onBegin", first);
        Run("axis yaw 1", "frames 1");
        Assert.Equal("2:yaw=1 ", heard);
        // The rotatable object still turns, so removing one owner leaves other subscribers, such
        // as the rotator, untouched.
        Assert.NotEqual(Quaternion.identity.ToString(), Find("RotatableObject").transform.rotation.ToString());
    }

    [Fact]
    public void SimpleControllerMovesAndTurnsBySpeedTimesTime()
    {
        Load("scene7");
        // A single 0.1 s frame gives position (1, 2, 3) from axes (1, 2, 3), so moving runs at 10
        // units per second per axis unit; pitch 0.2 × 100 × 0.1 gives 2 degrees, which fits a turn
        // speed of 100 degrees per second.
        Run("axis horizontal 1", "axis vertical 2", "axis deep 3", "axis pitch 0.2", "axis yaw 1", "axis roll 0.5", "frames 1 0.1");
        Transform simple = Find("SimpleObject").transform;
        Near(new Vector3(1, 2, 3), simple.position);
        Near(Quaternion.Euler(2, 10, 5) * new Vector3(0, 0, 1), simple.forward);
        Near(Quaternion.Euler(2, 10, 5) * new Vector3(1, 0, 0), simple.right);
    }

    [Fact]
    public void RotatorTurnsAroundItsPointInEachSpace()
    {
        Load("scene7");
        MController_Rotator rotator = host.rotator;
        Transform rotatable = rotator.rotatableObject;
        rotator.speedRotate = new Vector3(90, 90, 90);
        Vector3 forward = new Vector3(0, 0, 1), right = new Vector3(1, 0, 0);

        // Resets the object to a 90 degree roll, holds the axis at 1 for one frame and then
        // releases it, and checks where the given local direction ends up.
        void Turn(string space, string axis, Vector3 direction, Vector3 expected)
        {
            rotatable.rotation = Quaternion.Euler(0, 0, 90);
            Run("rotator space " + space, $"axis {axis} 1", "frames 1", $"axis {axis} 0", "frames 1");
            Near(expected, rotatable.rotation * direction);
        }

        Turn("Self", "yaw", forward, new Vector3(0, 1, 0));
        Turn("World", "yaw", forward, new Vector3(1, 0, 0));
        Turn("Object", "pitch", right, new Vector3(1, 0, 0));
        Assert.DoesNotContain("Error", Log);
        rotator.relativeObject = null;
        // Without a relative object an error is logged and the right vector stays at (0, 1, 0),
        // which is exactly where the 90 degree roll alone puts it, so no turn took place.
        Turn("Object", "pitch", right, new Vector3(0, 1, 0));
        Assert.Contains("Error: relativeObject is missing!", Log);
    }

    [Fact]
    public void RotatorOrbitsTheCentreThatItCreates()
    {
        Load("scene7");
        MController_Rotator rotator = host.rotator;
        rotator.speedRotate = new Vector3(90, 90, 90);
        // In orbital mode the created centre lies 2 units ahead at (0, 0, 2); one yaw frame moves
        // the object a quarter orbit to (-2, 0, 2), facing +x toward the centre.
        rotator.distance = 2;
        Run("rotator type Orbital", "rotator orbit WorldTop", "rotator center");
        Near(new Vector3(0, 0, 2), Find("orbital center for Rotator").transform.position);

        Run("axis yaw 1", "frames 1");
        Near(new Vector3(-2, 0, 2), rotator.rotatableObject.position);
        Near(new Vector3(1, 0, 0), rotator.rotatableObject.forward);

        // Destroying the rotator also removes the centre object it created.
        Object.Destroy(rotator.gameObject);
        Assert.Null(Find("orbital center for Rotator"));
    }
}
