using System.Collections.Generic;
using System.Linq;
using BELVONO.Input;
using BELVONO.Interaction;
using UniRx;
using UnityEngine;
using Xunit;

public class ToolTests : SceneTest
{
    public class Recorder : ToolAddOn
    {
        public List<string> Calls = new List<string>();
        public override void SetupAddOn() => Calls.Add("SetupAddOn");
        public override void Picked() => Calls.Add("Picked");
        public override void ContinueHold() => Calls.Add("ContinueHold");
        public override void Dropped() => Calls.Add("Dropped");
        public override void ContinueIdle() => Calls.Add("ContinueIdle");
        public override void StartWorking() => Calls.Add("StartWorking");
        public override void ContinueWorking() => Calls.Add("ContinueWorking");
        public override void StopWorking() => Calls.Add("StopWorking");
    }

    readonly GameObject root;
    readonly Hand hand;
    static readonly Vector3 At = new Vector3(0, 1, 1), Far = new Vector3(2, 1, 1);

    public ToolTests()
    {
        root = Root();
        hand = ExampleScene.AddPlayer(root, InputProviderType.None).RightHand;
        hand.deviceState = InputDeviceState.Tracking;
    }

    T Tool<T>(string name, Vector3 at, ToolType type = ToolType.Wrench) where T : Tool
    {
        GameObject go = Child(root, name, at);
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
        go.AddComponent<Rigidbody>();
        go.AddComponent<Pickable>();
        T tool = go.AddComponent<T>();
        Host.Set(tool, "toolType", type);
        return tool;
    }

    ToolSnapSpot Spot(Vector3 at, Tool atStart = null)
    {
        GameObject stand = Child(root, "Stand", at);
        stand.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
        stand.AddComponent<MeshRenderer>();
        ToolSnapSpot spot = stand.AddComponent<ToolSnapSpot>();
        Host.Set(spot, "requiredToolType", ToolType.Wrench);
        Host.Set(spot, "toolSnapSpotVisualization", stand.AddComponent<MeshInteractionVisualization>());
        Host.Set(spot, "toolSnappedAtStart", atStart);
        return spot;
    }

    void Hand(Vector3 at, bool press, int frames = 1)
    {
        hand.transform.position = at;
        hand.primaryButton = press;
        Steps(frames);
    }

    [Fact]
    public void HandPickingUsingAndDroppingAToolDrivesItsEventsStreamsAddOnsAndManager()
    {
        Tool tool = Tool<Tool>("Wrench", At);
        List<string> seen = tool.gameObject.AddComponent<Recorder>().Calls;
        tool.OnPick += t => seen.Add("OnPick");
        tool.OnHold += t => seen.Add("OnHold");
        tool.OnDrop += t => seen.Add("OnDrop");
        tool.IsHeldChangedStream.Subscribe(b => seen.Add("held " + b));
        tool.IsUsedChangedStream.Subscribe(b => seen.Add("used " + b));
        string Take() { string s = string.Join(",", seen.Distinct()); seen.Clear(); return s; }
        ToolsManager tools = ToolsManager.Instance;
        tools.ToolRegisteredStream.Subscribe(t => seen.Add("registered, listed " + tools.AllTools.Contains(t)));
        tools.ToolUnregisteredStream.Subscribe(t => seen.Add("unregistered, listed " + tools.AllTools.Contains(t)));
        root.SetActive(true);
        Steps(1);
        Assert.Equal("SetupAddOn,registered, listed False,ContinueIdle", Take());
        Assert.Equal(new[] { tool }, tools.GetTools(ToolType.Wrench));
        Assert.Empty(tools.GetTools(ToolType.Screwdriver));

        Hand(At, true);
        Hand(At, true);
        Assert.Equal(2, seen.Count(c => c == "ContinueHold"));
        Assert.Equal("held True,Picked,OnPick,ContinueHold,OnHold", Take());
        Assert.Equal(new[] { tool }, tools.GetHeldTools(ToolType.Wrench));
        tool.StartUsing();
        Steps(1);
        tool.StopUsing();
        Assert.Equal("used True,StartWorking,ContinueHold,OnHold,ContinueWorking,used False,StopWorking", Take());
        Hand(Far, true);
        seen.Clear();
        Hand(Far, false);
        Assert.Equal("held False,Dropped,OnDrop,ContinueIdle", Take());
        Assert.Empty(tools.HeldTools);

        tool.ResetToolPosition();
        Assert.True(tool.transform.position == At);
        tool.ConstrainTo(RigidbodyConstraints.FreezePosition, true, Vector3.right, Far);
        Assert.True(tool.transform.position == Far && tool.transform.forward == Vector3.right);
        Assert.Equal(RigidbodyConstraints.FreezePosition, tool.GetComponent<Rigidbody>().constraints);
        tool.Destroy();
        Steps(1);
        Assert.EndsWith("unregistered, listed True", Take());
        Assert.Empty(tools.GetTools(ToolType.Wrench));
        Steps(1);
        Assert.Empty(seen);
    }

    [Fact]
    public void SoundAddOnSwitchesIdleHoldAndWorkClips()
    {
        Tool tool = Tool<Tool>("Drill", At);
        AudioSource source = tool.gameObject.AddComponent<AudioSource>();
        source.loop = true;
        AudioClip[] clips = new[] { "1", "2", "3" }.Select(n => Resources.Load<AudioClip>("Voices/char_" + BELVONO.Utils.MD5.Get(n))).ToArray();
        SoundToolAddOn sound = tool.gameObject.AddComponent<SoundToolAddOn>();
        Host.Set(sound, "audioSource", source);
        string[] fields = { "idleClip", "holdClip", "inActionClip" };
        for (int i = 0; i < 3; i++) Host.Set(sound, fields[i], clips[i]);
        root.SetActive(true);
        Steps(1);
        var heard = new List<string>();
        void Hear() => heard.Add(!source.isPlaying ? "-" : new[] { "idle", "hold", "work" }[System.Array.IndexOf(clips, source.clip)]);

        Hand(At, true); Hear();
        tool.StartUsing(); Hear();
        tool.StopUsing(); Hear();
        tool.StartUsing(); Hear();
        Hand(At, false); Hear();
        tool.StopUsing(); Hear();
        Hand(At, true); Hear();
        Hand(At, false); Hear();
        Assert.Equal(new[] { "hold", "work", "hold", "work", "work", "idle", "hold", "idle" }, heard);
    }

    [Fact]
    public void RotatePartAddOnTurnsThePartByIdleHoldAndWorkRotations()
    {
        Tool tool = Tool<Tool>("Drill", At);
        Transform part = Child(tool.gameObject, "Bit", At).transform;
        RotatePartToolAddOn spin = tool.gameObject.AddComponent<RotatePartToolAddOn>();
        Host.Set(spin, "partToRotate", part);
        Host.Set(spin, "idleRotation", new Vector3(0, 2, 0));
        Host.Set(spin, "holdRotation", new Vector3(0, 0, 2));
        Host.Set(spin, "workRotation", new Vector3(2, 0, 0));
        root.SetActive(true);
        Steps(1);
        Assert.True(part.up == Vector3.up && part.forward != Vector3.forward);
        Hand(At, true);
        part.rotation = Quaternion.identity;
        Steps(1);
        Assert.True(part.forward == Vector3.forward && part.up != Vector3.up);
        tool.StartUsing();
        part.rotation = Quaternion.identity;
        Steps(1);
        Assert.True(part.forward != Vector3.forward);
    }

    [Fact]
    public void DialNeedleSwingsBetweenValueAndFluctuationWhilePicked()
    {
        Tool tool = Tool<Tool>("Meter", At);
        GameObject prefab = new GameObject("Dial");
        Host.Set(prefab.AddComponent<NeedleToolDial>(), "needle", Child(prefab, "Needle", Vector3.zero).transform);
        DialToolAddOn dial = tool.gameObject.AddComponent<DialToolAddOn>();
        Host.Set(dial, "toolDialPrefab", prefab.GetComponent<NeedleToolDial>());
        foreach ((string f, float v) in new[] { ("measureSpeed", 90f), ("maxValue", 10f), ("maxDeflection", 90f) }) Host.Set(dial, f, v);
        root.SetActive(true);
        Hand(At, true);
        Transform needle = tool.GetComponentInChildren<NeedleToolDial>().transform.GetChild(0);
        dial.DisplayValue(5);
        dial.SetFluctuations(5);
        var shown = new List<float>();
        for (int i = 0; i < 30; i++) { Steps(1, 0.1f); shown.Add(-Mathf.DeltaAngle(0, needle.localEulerAngles.z)); }

        Assert.Equal(50, shown.Max(), 3);
        Assert.Equal(40, shown.Skip(7).Min(), 3);
        Assert.All(shown.Zip(shown.Skip(1), (a, b) => Mathf.Abs(b - a)), step => Assert.InRange(step, 0, 9.01f));
        Hand(At, false);
        Assert.True(tool.GetComponentInChildren<NeedleToolDial>() == null);
    }

    [Fact]
    public void MatchingToolDroppedInSpotSnapsAndIsReleasedWhenPicked()
    {
        Tool tool = Tool<Tool>("Wrench", At);
        ToolSnapSpot spot = Spot(Far);
        MeshRenderer marker = spot.GetComponent<MeshRenderer>();
        var seen = new List<string>();
        spot.ToolEnteredStream.Subscribe(t => seen.Add("entered " + t.name));
        spot.ToolLeftStream.Subscribe(t => seen.Add("left " + t.name));
        spot.SpotOccupiedStream.Subscribe(b => seen.Add("occupied " + b));
        Rigidbody body = tool.GetComponent<Rigidbody>();
        root.SetActive(true);
        Steps(1);
        Assert.False(marker.enabled);
        Hand(At, true);
        Hand(Far + new Vector3(0.05f, 0.05f, 0), true, 2);
        Assert.True(marker.enabled);
        Hand(Far, false);

        Assert.True(spot.SnappedTool == tool && spot.Occupied && tool.transform.parent == spot.transform && tool.transform.localPosition == Vector3.zero);
        Assert.Equal(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, body.constraints);
        Assert.False(marker.enabled);
        Hand(Far, true);
        Assert.True(spot.SnappedTool == null && !spot.Occupied && tool.transform.parent == root.transform);
        Assert.Equal(RigidbodyConstraints.None, body.constraints);
        Assert.Equal(new[] { "entered Wrench", "occupied True", "left Wrench", "occupied False" }, seen);
    }

    [Theory]
    [InlineData(ToolType.Screwdriver, false)]
    [InlineData(ToolType.Wrench, true)]
    public void SpotIgnoresWrongTypeAndSecondTool_DefaultToolSnappedAtStart(ToolType type, bool withDefault)
    {
        Tool first = Tool<Tool>("First", At);
        Tool dropped = Tool<Tool>("Dropped", At + Vector3.up, type);
        ToolSnapSpot spot = Spot(Far, withDefault ? first : null);
        root.SetActive(true);
        Steps(1);
        Vector3 inside = Far + Vector3.right * 0.12f;
        Hand(At + Vector3.up, true);
        Hand(inside, true, 2);
        Hand(inside, false, 2);

        Assert.Same(withDefault ? first : null, spot.SnappedTool);
        Assert.True(first.transform.position == (withDefault ? Far : At));
        Assert.Same(root.transform, dropped.transform.parent);
    }

    [Fact]
    public void ToolSnappedInOneSpotRefusesAnOverlappingOne()
    {
        Tool tool = Tool<Tool>("Wrench", At);
        ToolSnapSpot a = Spot(Far), b = Spot(Far);
        root.SetActive(true);
        Hand(At, true);
        Hand(Far, true, 2);
        Hand(Far, false);

        Assert.True(a.Occupied != b.Occupied);
        Assert.Same((a.Occupied ? a : b).transform, tool.transform.parent);
    }

    [Fact]
    public void DeattachablePartPicksAndDropsItsToolAndIsForcedDownOutOfRange()
    {
        ToolWithDeattachablePart tool = Tool<ToolWithDeattachablePart>("Torch", At);
        Transform point = Child(tool.gameObject, "Socket", At + Vector3.up * 0.3f).transform;
        GameObject go = Child(root, "Lamp", Far);
        go.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        Rigidbody body = go.AddComponent<Rigidbody>();
        Collider collider = go.GetComponent<Collider>();
        DeattachableToolPart part = go.AddComponent<DeattachableToolPart>();
        Host.Set(part, "pickable", go.GetComponent<Pickable>());
        Host.Set(part, "attachPoint", point);
        Host.Set(part, "deattachParent", root.transform);
        Host.Set(tool, "deattachablePart", part);
        Host.Set(tool, "maxToolPartRange", 1f);
        bool Attached() => go.transform.parent == point && go.transform.position == point.position && body.isKinematic && collider.isTrigger;
        root.SetActive(true);
        Steps(1);
        Assert.True(Attached());

        Hand(point.position, true);
        Assert.True(tool.IsHeld && part.IsPicked && !body.isKinematic && !collider.isTrigger && go.transform.parent == root.transform);
        Hand(point.position + Vector3.right * 0.5f, true);
        Hand(point.position, false);
        Assert.True(!tool.IsHeld && Attached());
        Hand(point.position, true);
        Hand(At + Vector3.right * 1.5f, true, 2);
        Assert.True(!tool.IsHeld && !part.IsPicked && Attached());
    }

    [Fact]
    public void BreakdownPointBreaksAndFixesItsTool_ErrorForAnUnbreakableTool()
    {
        BreakableTool tool = Tool<BreakableTool>("Meter", At);
        BreakdownPointTool point = root.AddComponent<BreakdownPointTool>();
        point.breakableTool = tool;
        BreakdownPointTool wrong = Child(root, "Wrong", Far).AddComponent<BreakdownPointTool>();
        wrong.breakableTool = Tool<Tool>("Plain", Far);
        root.SetActive(true);
        Steps(1);

        point.SetBroken(true);
        Assert.True(tool.IsBroken);
        point.SetBroken(false);
        Assert.False(tool.IsBroken);
        wrong.SetBroken(true);
        Assert.Contains(Host.Log, l => l.StartsWith("Error: ") && l.Contains("must implement the IBreakable") && l.Contains("Wrong"));
    }
}
