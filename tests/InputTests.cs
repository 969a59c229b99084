/*
 * Checks the player rig and the hand interactions against input fed through Host: keys, axes, the
 * mouse position and XR node states. Each test advances with Host.Step and asserts the resulting
 * poses, buttons, device states, logs or haptics. Desktop and VR providers are covered, as are
 * trackers, the VR-to-desktop fallback, hovering, picking, turning, mirroring, gestures and
 * velocity estimation. Rig and Thing build the pieces under a per-test root, and components are
 * wired before that root is set active.
 */
using System.Collections.Generic;
using BELVONO.Input;
using BELVONO.Interaction;
using UniRx;
using UnityEngine;
using UnityEngine.XR;
using Xunit;

public class InputTests : SceneTest
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so every test gets its own root from the
    /// constructor.
    /// </summary>
    readonly GameObject root;

    public InputTests() { root = Root(); }

    /// <summary>
    /// Adds a player of the given provider type and gives each hand a child model with a
    /// MeshRenderer, so the tests can assert whether a hand is visible. It also places a 2×4×0.2
    /// wall centred at (0, 1.6, 3) and leaves the mouse at (640, 360). XR is enabled only for the
    /// VR type.
    /// </summary>
    Player Rig(InputProviderType type)
    {
        Player player = ExampleScene.AddPlayer(root, type);
        foreach (Hand hand in new[] { player.LeftHand, player.RightHand }) Child(hand.gameObject, "Model", Vector3.zero).AddComponent<MeshRenderer>();
        Child(root, "Wall", new Vector3(0, 1.6f, 3)).AddComponent<BoxCollider>().size = new Vector3(2, 4, 0.2f);
        Host.XREnabled = type == InputProviderType.VirtualReality;
        Host.MousePosition = new Vector3(640, 360, 0);
        return player;
    }

    /// <summary>
    /// Adds a named child at the given position with a cube BoxCollider of edge length size, then
    /// adds and returns the component T.
    /// </summary>
    T Thing<T>(string name, Vector3 position, float size) where T : Component
    {
        GameObject thing = Child(root, name, position);
        thing.AddComponent<BoxCollider>().size = Vector3.one * size;
        return thing.AddComponent<T>();
    }

    /// <summary>
    /// Setting position and rotation through the XRNodeState setters marks both as present, so
    /// TryGetPosition and TryGetRotation succeed exactly when tracked is true.
    /// </summary>
    static XRNodeState Node(XRNode type, Vector3 position, Quaternion rotation, bool tracked = true)
    {
        return new XRNodeState { nodeType = type, tracked = tracked, position = position, rotation = rotation };
    }

    /// <summary>
    /// Replaces all node states with a single right hand, sets its trigger axis and advances one
    /// frame, so no head or left hand node exists in that frame.
    /// </summary>
    static void RightHandAt(Vector3 position, float trigger)
    {
        Host.NodeStates.Clear();
        Host.NodeStates.Add(Node(XRNode.RightHand, position, Quaternion.identity));
        Host.SetAxis("XR_RightControllerTrigger", trigger);
        Host.Step();
    }

    /// <summary>
    /// Compares vectors within 0.001, because poses come out of float rotation math. On failure the
    /// message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " vs " + actual); }

    [Theory]
    [InlineData(InputProviderType.DesktopFree)]
    [InlineData(InputProviderType.DesktopFPS)]
    public void DesktopRigRecentersTurnsFliesPointsAndDrags(InputProviderType type)
    {
        Player player = Rig(type);
        Transform head = player.Hmd.transform, hand = player.RightHand.transform, feet = Child(root, "Feet", Vector3.zero).transform, waist = Child(player.gameObject, "Waist", Vector3.up).transform;
        Host.Set(player, "feet", feet);
        Host.Set(player, "waist", waist);
        // The head starts yawed 30°. On the first frame the rig turns itself to 330°, so the head
        // faces world forward.
        head.rotation = Quaternion.Euler(0, 30, 0);
        root.SetActive(true);
        Host.Step();
        Assert.Equal(330, player.transform.eulerAngles.y, 2);
        Near(Vector3.forward, head.forward);
        // With the mouse at (640, 360), the right hand is placed on the wall straight ahead at z
        // 2.92. It is therefore Tracking and its model is shown, while the left hand's model is
        // hidden.
        Near(new Vector3(0, 1.6f, 2.92f), hand.position);
        Assert.Equal(InputDeviceState.Tracking, player.RightHand.deviceState);
        Assert.True(hand.GetComponentInChildren<MeshRenderer>().enabled);
        Assert.False(player.LeftHand.GetComponentInChildren<MeshRenderer>().enabled);

        // With these four keys held and Mouse X at 2.5 for one frame, the head yaws 10° and moves
        // 0.2 up and 0.2 along its new forward. The feet follow the head at ground level and face
        // its way, and the waist stays 0.6 below the head.
        Host.Hold(KeyCode.Mouse1, KeyCode.W, KeyCode.E, KeyCode.LeftShift);
        Host.SetAxis("Mouse X", 2.5f);
        Host.Step();
        Quaternion turned = Quaternion.Euler(0, 10, 0);
        Near(turned * Vector3.forward, head.forward);
        Near(new Vector3(0, 1.6f, 0) + turned * new Vector3(0, 0.2f, 0.2f), head.position);
        Near(new Vector3(head.position.x, 0, head.position.z), feet.position);
        Near(head.forward, feet.forward);
        Near(head.position + new Vector3(0, -0.6f, 0), waist.position);

        // Holding Mouse0 presses the primary button. Moving the pointer to x 0 then drags the hand
        // more than 1 unit away, while its depth along the head's forward stays the same and it
        // keeps Tracking.
        Vector3 hit = hand.position;
        Host.Hold(KeyCode.Mouse0);
        Host.Step();
        Assert.True(player.RightHand.primaryButton);
        Host.MousePosition = new Vector3(0, 360, 0);
        Host.Step();
        Assert.True(Vector3.Distance(hit, hand.position) > 1);
        Assert.Equal(Vector3.Dot(hit - head.position, head.forward), Vector3.Dot(hand.position - head.position, head.forward), 3);
        Assert.Equal(InputDeviceState.Tracking, player.RightHand.deviceState);

        // Releasing all keys clears the button, and at that pointer position the hand reports
        // Lost.
        Host.Hold();
        Host.Step();
        Assert.False(player.RightHand.primaryButton);
        Assert.Equal(InputDeviceState.Lost, player.RightHand.deviceState);
    }

    [Fact]
    public void VrRigPlacesDevicesByFlagsReadsButtonsAndSendsHaptics()
    {
        Player player = Rig(InputProviderType.VirtualReality);
        root.SetActive(true);
        Quaternion tilt = Quaternion.Euler(0, 20, 30);
        // The head and left hand nodes share a tilt of 20° yaw and 30° roll. No right hand node is
        // given.
        Host.NodeStates.AddRange(new[] { Node(XRNode.Head, new Vector3(0, 1.7f, 0.1f), tilt), Node(XRNode.LeftHand, new Vector3(-0.2f, 1.1f, 0.4f), tilt) });
        Host.Hold(KeyCode.JoystickButton9, KeyCode.JoystickButton0);
        Host.SetAxis("XR_RightControllerTrigger", 0.8f);
        Host.Step();
        // By default the head takes the node's position as its local position but not the node's
        // rotation, so it still faces world forward. The left hand takes both position and
        // rotation.
        Near(new Vector3(0, 1.7f, 0.1f), player.Hmd.transform.localPosition);
        Assert.Equal(InputDeviceState.Tracking, player.LeftHand.deviceState);
        Near(Vector3.forward, player.Hmd.transform.forward);
        Near(new Vector3(-0.2f, 1.1f, 0.4f), player.LeftHand.transform.localPosition);
        Near(tilt * Vector3.up, player.LeftHand.transform.up);
        // Two joystick buttons and a 0.8 trigger together set all three buttons on the right hand
        // and none on the left.
        Assert.Equal(new[] { true, true, true, false, false, false }, new[] { player.RightHand.primaryButton, player.RightHand.secondaryButton, player.RightHand.additionalButton, player.LeftHand.primaryButton, player.LeftHand.secondaryButton, player.LeftHand.additionalButton });

        // Turning head rotation on makes the head follow the tilt. Turning hands off leaves the
        // left hand at its last local position, even though its node moved to zero, and marks it
        // Lost.
        player.trackHeadRotation = true;
        player.trackHands = false;
        Host.NodeStates[1] = Node(XRNode.LeftHand, Vector3.zero, tilt);
        Host.Step();
        Near(tilt * Vector3.forward, player.Hmd.transform.forward);
        Near(new Vector3(-0.2f, 1.1f, 0.4f), player.LeftHand.transform.localPosition);
        Assert.Equal(InputDeviceState.Lost, player.LeftHand.deviceState);

        // Haptics sent to a tracker slot return false. A two-pulse request to the right hand sends
        // its first impulse at once, is still at one after five more steps, and reaches two after
        // ten more. Each impulse uses channel 0, amplitude 0.5 and duration 1.
        Assert.False(player.SendData(InputDeviceType.Tracker0, new InputDeviceHapticData { count = 1 }));
        Assert.True(player.SendData(InputDeviceType.RightHand, new InputDeviceHapticData { count = 2, amplitude = 0.5f, delay = 0.1f }));
        Assert.Single(Host.Haptics);
        Steps(5);
        Assert.Single(Host.Haptics);
        Steps(10);
        Assert.Equal(new[] { (XRNode.RightHand, 0u, 0.5f, 1f), (XRNode.RightHand, 0u, 0.5f, 1f) }, Host.Haptics);

        // Placed from the HMD and turned by the rig's yaw, a device ends where local placement puts it.
        player.trackHands = player.devicesRelativeToHmd = true;
        player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.NodeStates[1] = Node(XRNode.LeftHand, new Vector3(-0.2f, 1.1f, 0.4f), tilt);
        Host.NodeStates.Add(Node(XRNode.RightHand, new Vector3(0.2f, 1.1f, 0.4f), tilt));
        Host.Step();
        Near(new Vector3(-0.2f, 1.1f, 0.4f), player.LeftHand.transform.localPosition);
        Near(new Vector3(0.2f, 1.1f, 0.4f), player.RightHand.transform.localPosition);
    }

    [Theory]
    [InlineData("XR_LeftControllerTrigger", true)]
    [InlineData("XR_RightControllerTrigger", false)]
    public void TriggerPressesAboveSevenTenthsAndReleasesBelowSixtyFiveHundredths(string axis, bool left)
    {
        Player player = Rig(InputProviderType.VirtualReality);
        root.SetActive(true);
        List<bool> pressed = new List<bool>();
        // The trigger has hysteresis. 0.69 stays up, 0.71 presses, 0.66 holds the press, 0.64
        // releases, and 0.68 stays released because it is under 0.7.
        foreach (float value in new[] { 0.69f, 0.71f, 0.66f, 0.64f, 0.68f })
        {
            Host.SetAxis(axis, value);
            Host.Step();
            pressed.Add((left ? player.LeftHand : player.RightHand).primaryButton);
        }
        Assert.Equal(new[] { false, true, true, false, false }, pressed);
    }

    [Fact]
    public void XrDisabledFallsBackToDesktopOnce()
    {
        Player player = Rig(InputProviderType.VirtualReality);
        // XR is turned off after Rig, so the VR provider is requested while XR is disabled. After
        // two frames the player has switched to DesktopFree, has logged the fallback exactly once,
        // and its right hand is Tracking.
        Host.XREnabled = false;
        root.SetActive(true);
        Steps(2);
        Assert.Equal(InputProviderType.DesktopFree, player.providerType);
        Assert.Single(Host.Log, "Log: Falling back to Desktop mode because VR is disabled");
        Assert.Equal(InputDeviceState.Tracking, player.RightHand.deviceState);
    }

    [Fact]
    public void TrackersFillSlotsInNodeOrderSkippingUntrackedAndGoLostWhenUntracked()
    {
        Player player = Rig(InputProviderType.VirtualReality);
        Tracker[] trackers = { Child(root, "T0", Vector3.zero).AddComponent<Tracker>(), Child(root, "T1", Vector3.zero).AddComponent<Tracker>() };
        Host.Set(player, "trackers", trackers);
        root.SetActive(true);
        // Four tracker nodes sit at x 1 to 4, and only the first is untracked. The two slots take
        // x 2 and x 3 in node order, and the node at x 4 has no slot and is reported as Tracker 2.
        foreach (float x in new[] { 1f, 2f, 3f, 4f }) Host.NodeStates.Add(Node(XRNode.HardwareTracker, Vector3.right * x, Quaternion.identity, x > 1));
        Host.Step();
        Near(Vector3.right * 2, trackers[0].transform.position);
        Near(Vector3.right * 3, trackers[1].transform.position);
        Assert.Equal(InputDeviceState.Tracking, trackers[1].deviceState);
        Assert.Contains("Error: Tracker 2 connected, but there is no place for it!", Host.Log);
        // With only an untracked tracker node, every tracker goes Lost and keeps its last
        // position.
        Host.NodeStates.Clear();
        Host.NodeStates.Add(Node(XRNode.HardwareTracker, Vector3.zero, Quaternion.identity, false));
        Host.Step();
        Assert.All(trackers, t => Assert.Equal(InputDeviceState.Lost, t.deviceState));
        Near(Vector3.right * 3, trackers[1].transform.position);
        // Relative to the HMD, with the head node placed first at (0, 1.7, 0), a tracker node at x
        // 1 still puts the first tracker at world x 1.
        player.devicesRelativeToHmd = true;
        Host.NodeStates[0] = Node(XRNode.HardwareTracker, Vector3.right, Quaternion.identity);
        Host.NodeStates.Insert(0, Node(XRNode.Head, new Vector3(0, 1.7f, 0), Quaternion.identity));
        Host.Step();
        Near(Vector3.right, trackers[0].transform.position);
    }

    [Fact]
    public void HandHoversClicksPicksCarriesAndDrops()
    {
        Rig(InputProviderType.VirtualReality);
        Interactable button = Thing<Interactable>("Button", new Vector3(0, 1, 1), 0.2f);
        Pickable crate = Thing<Pickable>("Crate", new Vector3(0.5f, 1, 1), 0.2f);
        List<string> log = new List<string>();
        button.onHoverStart += d => log.Add("start " + d.name);
        button.onHoverEnd += d => log.Add("end " + d.name);
        button.HoverClickStream.Subscribe(h => log.Add("click " + h.name));
        crate.PickedStream.Subscribe(h => log.Add("picked " + h.name));
        crate.DroppedStream.Subscribe(h => log.Add("dropped " + h.name));
        root.SetActive(true);
        // Each RightHandAt call is one frame. At the button, trigger 0 starts the hover and
        // trigger 1 clicks. Moving to the crate ends the button hover, and pressing there picks
        // the crate up.
        RightHandAt(new Vector3(0, 1, 1), 0);
        RightHandAt(new Vector3(0, 1, 1), 1);
        RightHandAt(new Vector3(0.55f, 1, 1), 0);
        RightHandAt(new Vector3(0.55f, 1, 1), 1);
        // Moving the held hand by (0, 0.5, 0.2) carries the crate by the same amount and keeps the
        // 0.05 x offset between hand and crate.
        RightHandAt(new Vector3(0.55f, 1.5f, 1.2f), 1);
        Near(new Vector3(0.5f, 1.5f, 1.2f), crate.transform.position);
        // The trigger is released in the same frame as the move to x 0, yet the crate stays at its
        // carried position, so that move does not carry it.
        RightHandAt(new Vector3(0, 1.5f, 1.2f), 0);
        Near(new Vector3(0.5f, 1.5f, 1.2f), crate.transform.position);
        Assert.Equal(new[] { "start RightHand", "click RightHand", "end RightHand", "picked RightHand", "dropped RightHand" }, log);
    }

    [Fact]
    public void HoldingHandTurnsRotatableBySignedAngle()
    {
        Rig(InputProviderType.VirtualReality);
        Rotatable valve = Thing<Rotatable>("Valve", new Vector3(-0.5f, 1, 1), 0.3f);
        root.SetActive(true);
        // The hand grabs at +0.1 x from the valve centre and then moves to -0.1 z, which is +90°
        // about y (Unity's positive yaw turns +x towards -z). Going on to -0.1 x adds 90° more, so
        // after release the angle is 180 and the valve's right axis points left, while its
        // position is unchanged.
        RightHandAt(new Vector3(-0.4f, 1, 1), 1);
        RightHandAt(new Vector3(-0.5f, 1, 0.9f), 1);
        Assert.Equal(90, valve.Angle, 2);
        RightHandAt(new Vector3(-0.6f, 1, 1), 1);
        RightHandAt(new Vector3(-0.4f, 1, 1), 0);
        Assert.Equal(180, valve.Angle, 2);
        Near(Vector3.left, valve.transform.right);
        Near(new Vector3(-0.5f, 1, 1), valve.transform.position);
    }

    [Fact]
    public void MirrorPlayerCopiesHeadAndHandPoses()
    {
        Player player = Rig(InputProviderType.DesktopFree);
        MirrorPlayer mirror = Child(root, "Mirror", Vector3.zero).AddComponent<MirrorPlayer>();
        mirror.hmd = Child(mirror.gameObject, "Head", Vector3.zero).transform;
        mirror.leftHand = Child(mirror.gameObject, "Left", Vector3.zero).transform;
        mirror.rightHand = Child(mirror.gameObject, "Right", Vector3.zero).transform;
        // The left hand gets its own rotation, so a mirror that mixed up the hands would not
        // match. One frame of movement and look is applied before the copies are compared.
        player.LeftHand.transform.rotation = Quaternion.Euler(30, 40, 0);
        root.SetActive(true);
        Host.Hold(KeyCode.Mouse1, KeyCode.W);
        Host.SetAxis("Mouse Y", 3);
        Host.Step();
        foreach ((Transform copy, Transform live) in new[] { (mirror.hmd, player.Hmd.transform), (mirror.leftHand, player.LeftHand.transform), (mirror.rightHand, player.RightHand.transform) })
        {
            Near(live.position, copy.position);
            Near(live.forward, copy.forward);
        }
    }

    [Fact]
    public void GestureAreaFormsItsGestureOnHoverAndDefaultOnLeave()
    {
        Player player = Rig(InputProviderType.VirtualReality);
        Interactable panel = Thing<Interactable>("Panel", new Vector3(0, 1, 1), 0.2f);
        GestureArea area = panel.gameObject.AddComponent<GestureArea>();
        Host.Set(area, "interactable", panel);
        Host.Set(area, "handGesture", HandGestures.HandGestureType.Point);
        root.SetActive(true);
        // Hovering the panel with the right hand forms the area's Point gesture. At z 2, clear of
        // the 0.2 panel, the hand goes back to Default.
        RightHandAt(new Vector3(0, 1, 1), 0);
        Assert.Equal(HandGestures.HandGestureType.Point, player.RightHand.Gestures.Gesture);
        RightHandAt(new Vector3(0, 1, 2), 0);
        Assert.Equal(HandGestures.HandGestureType.Default, player.RightHand.Gestures.Gesture);
    }

    [Fact]
    public void VelocityEstimatorAveragesItsLastSamples()
    {
        VelocityEstimator estimator = Child(root, "Thrown", Vector3.zero).AddComponent<VelocityEstimator>();
        root.SetActive(true);
        // A first 0.02 s frame runs before Begin. Eight frames then move and rotate the object,
        // three at 10 m/s along x and five at 2 m/s along y, each with a 3° yaw. A result of
        // exactly (0, 2, 0) shows the x frames fall outside the samples averaged at Finish. The
        // angular velocity is 3° per 0.02 s, about 2.62 rad/s about up.
        Host.Step(0.02f);
        estimator.Begin();
        for (int i = 0; i < 8; i++)
        {
            estimator.transform.position += (i < 3 ? new Vector3(10, 0, 0) : new Vector3(0, 2, 0)) * 0.02f;
            estimator.transform.rotation = Quaternion.AngleAxis(3, Vector3.up) * estimator.transform.rotation;
            Host.Step(0.02f);
        }
        estimator.Finish();
        Near(new Vector3(0, 2, 0), estimator.linearVelocity);
        Near(Vector3.up * (3 * Mathf.Deg2Rad / 0.02f), estimator.angularVelocity);
    }
}
