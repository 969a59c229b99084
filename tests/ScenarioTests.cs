/*
 * Checks the scenario layer through hand-built scenes. It covers tasks completing or failing by
 * where their targets are, area shapes and ignored axes, a rotatable task, toast and sound
 * add-ons, breakdown materials and JSON saves, dialog menus, and the toast and screen fade. Scene
 * builds a canvas with the fade, toast and tooltip, plus one ObjectPositionTask with a target and
 * a ShapeArea. Menu builds a dialog menu from an inactive option prefab. Private fields are wired
 * through Host.Set before the root is activated, and time advances with Steps.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using BELVONO.Input;
using BELVONO.Interaction;
using BELVONO.Scenarios;
using BELVONO.Teleporting;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;
using Xunit;

public class ScenarioTests : SceneTest
{
    [Fact]
    public void ObjectPositionTaskProgressRisesInsideFallsBackOutsideAndCompletes()
    {
        GameObject root = Root();
        ObjectPositionTask task = Scene(root, new Vector3(2, 0, 0), 0.5f, Shape.Box);
        Transform target = Host.Get<Transform>(task, "target");
        root.SetActive(true);
        // The target at (2, 0, 0) is outside the task's box at the origin, so three steps leave
        // progress at 0.
        Steps(3, 0.1f);
        Assert.Equal(0f, task.Progress);

        // At (0.3, 4, 0) the target counts as inside despite y 4. Two 0.1 s steps against a
        // required 0.5 s give 0.2 / 0.5 = 0.4.
        target.position = new Vector3(0.3f, 4, 0);
        Steps(2, 0.1f);
        Assert.Equal(0.4f, task.Progress, 4);
        // One step outside drops progress straight to 0, not to 0.4 − 0.1 / 0.5 = 0.2.
        target.position = new Vector3(0, 0, 0.7f);
        Steps(1, 0.1f);
        Assert.Equal(0f, task.Progress);

        // Back inside, 0.4 s of the required 0.5 s is not enough. After two more steps the task is
        // complete with progress 1.
        target.position = Vector3.zero;
        Steps(4, 0.1f);
        Assert.False(task.IsCompleted);
        Steps(2, 0.1f);
        Assert.True(task.IsCompleted);
        Assert.Equal(1f, task.Progress);
    }

    [Theory]
    [InlineData(Shape.Box, "Y", 0.5f, 9f, -0.5f, true)]
    [InlineData(Shape.Box, "Y", 0.51f, 0f, 0f, false)]
    [InlineData(Shape.Box, "", 0f, 0.6f, 0f, false)]
    [InlineData(Shape.Box, "XZ", 9f, 0.4f, -9f, true)]
    [InlineData(Shape.Cylinder, "Y", 0.99f, 9f, 0.45f, true)]
    [InlineData(Shape.Cylinder, "Y", 0f, 0f, 0.5f, false)]
    [InlineData(Shape.Cylinder, "", 0f, 1f, 0f, false)]
    [InlineData(Shape.Sphere, "Y", 0f, 9f, 0.99f, true)]
    [InlineData(Shape.Sphere, "", 0f, 1f, 0f, false)]
    [InlineData(Shape.Sphere, "Z", 0.6f, 0.6f, 9f, true)]
    public void AreaEdgesAndIgnoredAxesDecideWhetherRequiredTimeZeroCompletesAtOnce(Shape shape, string ignored, float x, float y, float z, bool inside)
    {
        // With required time 0, the first step decides. The box rows show a half-extent of 0.5
        // with the edge itself inside (x 0.5) and 0.51 outside. Ignored axes accept any value,
        // such as y 9 or z -9.
        GameObject root = Root();
        ObjectPositionTask task = Scene(root, new Vector3(x, y, z), 0, shape);
        ShapeArea area = Host.Get<ShapeArea>(task, "area");
        // All three ignore flags are set explicitly from the ignored string, so the area's
        // defaults play no part.
        foreach (char axis in "XYZ") Host.Set(area, "ignore" + axis + "Axis", ignored.Contains(axis));
        root.SetActive(true);
        Steps(1);
        Assert.Equal(inside, task.IsCompleted);
    }

    [Fact]
    public void FailConditionHoldingFailsTheTaskForGood()
    {
        GameObject root = Root();
        ObjectPositionTask task = Scene(root, new Vector3(2, 0, 0), 0, Shape.Box);
        // The fail condition watches a separate intruder against a sphere placed by
        // overrideTransform round a zone at (0, 0, -5). At (0, 0, -3) the intruder is outside, so
        // the task keeps Running.
        Transform intruder = Child(root, "Intruder", new Vector3(0, 0, -3)).transform;
        ObjectPositionFailCondition fail = task.gameObject.AddComponent<ObjectPositionFailCondition>();
        ShapeArea area = new ShapeArea();
        Host.Set(area, "areaShape", Shape.Sphere);
        Host.Set(fail, "area", area);
        Host.Set(fail, "target", intruder);
        Host.Set(fail, "overrideTransform", Child(root, "Zone", new Vector3(0, 0, -5)).transform);
        int fails = 0;
        task.OnFail += () => fails++;
        root.SetActive(true);
        Steps(2);
        Assert.Equal(Task.TaskState.Running, task.State);

        // One step with the intruder near the zone fails the task. Putting the task's own target
        // on the origin afterwards does not complete it, and OnFail has fired once.
        intruder.position = new Vector3(0.5f, 3, -5.5f);
        Steps(1);
        Host.Get<Transform>(task, "target").position = Vector3.zero;
        Steps(2);
        Assert.Equal(Task.TaskState.Failed, task.State);
        Assert.Equal(1, fails);

        // Selected, the task draws its box in white and the fail condition its sphere in red round the zone.
        Host.DrawGizmosSelected(task.gameObject);
        // Each white box edge starts at a corner of a box with half-extent 0.5, √(3 × 0.25) =
        // √0.75 ≈ 0.866 from the origin. The red segments all start 1 from the zone centre.
        Assert.Equal((12, 48), (Host.Lines.Count(l => l.color.Equals(Color.white)), Host.Lines.Count(l => l.color.Equals(Color.red))));
        Assert.All(Host.Lines, l => Assert.Equal(l.color.Equals(Color.white) ? System.MathF.Sqrt(0.75f) : 1, Vector3.Distance(l.start, l.color.Equals(Color.white) ? Vector3.zero : new Vector3(0, 0, -5)), 4));
    }

    [Fact]
    public void RotatableTurnedByAVrHandGivesClampedAngleShareAsProgress()
    {
        GameObject root = Root();
        Host.XREnabled = true;
        ExampleScene.AddPlayer(root, InputProviderType.VirtualReality);
        GameObject wheel = Child(root, "Wheel", new Vector3(0, 1, 0.5f));
        wheel.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        RotatableTask task = wheel.AddComponent<RotatableTask>();
        task.rotatable = wheel.AddComponent<Rotatable>();
        root.SetActive(true);

        Host.SetAxis("XR_RightControllerTrigger", 1);
        // The trigger is held at 1 while the hand circles the wheel centre at radius 0.15. Because
        // z is 0.5 minus 0.15·sin, positive degrees match Unity's positive yaw. 45° gives half
        // progress, -45° clamps to 0 and 135° to 1, while Angle itself keeps 135.
        foreach ((float degrees, float progress) in new[] { (0f, 0f), (-45f, 0f), (45f, 0.5f), (135f, 1f) })
        {
            float r = degrees * Mathf.Deg2Rad;
            Host.NodeStates.Clear();
            Host.NodeStates.Add(new XRNodeState { nodeType = XRNode.RightHand, tracked = true, position = new Vector3(0.15f * Mathf.Cos(r), 1, 0.5f - 0.15f * Mathf.Sin(r)), rotation = Quaternion.identity });
            Steps(1);
            Assert.Equal(progress, task.Progress, 3);
        }
        Assert.Equal(135f, task.rotatable.Angle, 2);
        Assert.True(task.IsCompleted);
    }

    [Fact]
    public void ToastAddOnsShowAtStartAndEndAndTheClipPlaysAtTheTaskOnCompletion()
    {
        GameObject root = Root();
        ObjectPositionTask task = Scene(root, new Vector3(9, 0, 0), 0, Shape.Box);
        // The audio source must end at the task's position (1, 2, 3), not at the origin. The
        // target at x 9 is outside until it is moved onto the task.
        task.transform.position = new Vector3(1, 2, 3);
        task.gameObject.AddComponent<ToastAddOn>().message = "Go";
        ToastAddOn end = task.gameObject.AddComponent<ToastAddOn>();
        end.showAtStart = false;
        end.showAtEnd = true;
        end.message = "Done";
        PlayOnCompleteAddOn play = task.gameObject.AddComponent<PlayOnCompleteAddOn>();
        // The clip comes from a resource path built with the MD5 helper, and only its identity is
        // compared later.
        play.clip = Resources.Load<AudioClip>("Voices/char_" + BELVONO.Utils.MD5.Get("1"));
        root.SetActive(true);
        Text text = Host.Get<Text>(Toast.Instance, "text");
        // Before completion, the start toast shows Go and no AudioSource exists yet.
        Steps(2);
        Assert.Equal("Go", text.text);
        Assert.Null(Object.FindObjectOfType<AudioSource>());

        // With required time 0, putting the target on the task completes it in one step. The end
        // toast replaces Go with Done, and an AudioSource at the task plays the clip.
        Host.Get<Transform>(task, "target").position = task.transform.position;
        Steps(1);
        Assert.True(task.IsCompleted);
        Assert.Equal("Done", text.text);
        AudioSource source = Object.FindObjectOfType<AudioSource>();
        Assert.Same(play.clip, source.clip);
        Assert.True(source.isPlaying);
        Assert.Equal(new Vector3(1, 2, 3), source.transform.position);
    }

    [Fact]
    public void BrokenSwapsSameNamedMaterialsAndFixedPutsTheOriginalsBack()
    {
        GameObject root = Root();
        Shader shader = Shader.Find("Standard");
        Material metal = new Material(shader) { name = "Metal" }, paint = new Material(shader) { name = "Paint" };
        Material rusty = new Material(shader) { name = "Paint" }, other = new Material(shader) { name = "Other" };
        BreakdownPointMaterials point = Child(root, "Pipe", Vector3.zero).AddComponent<BreakdownPointMaterials>();
        point.target = Child(point.gameObject, "Body", Vector3.zero).transform;
        Renderer renderer = Child(point.target.gameObject, "Mesh", Vector3.zero).AddComponent<MeshRenderer>();
        // Replacement goes by material name. The replacement named Paint takes the slot of the
        // original Paint, and Other matches no slot, so Metal stays.
        renderer.sharedMaterials = new[] { metal, paint };
        point.replacementMaterials = new List<Material> { other, rusty };
        root.SetActive(true);
        Steps(1);

        point.SetBroken(true);
        Assert.True(point.IsBroken);
        Assert.Equal(new[] { metal, rusty }, renderer.sharedMaterials);
        // Setting the point not broken puts back the exact original instances.
        point.SetBroken(false);
        Assert.False(point.IsBroken);
        Assert.Equal(new[] { metal, paint }, renderer.sharedMaterials);
    }

    [Fact]
    public void SaveWrittenAsJsonIsReadBackAndAMissingFileGivesFalse()
    {
        // PersistentDataPath points at a fresh temp folder for this test. The finally block
        // restores the old path and deletes the folder.
        string old = Host.PersistentDataPath, dir = Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            BreakdownSave save = new BreakdownSave { Filename = "plant.json", Name = "Plant", Timestamp = 1700000000123, HideInGame = true };
            save.entries = new List<IBreakdownEntry> { new BreakdownEntry("u1", "Valve", true), new BreakdownEntry("u2", "Pump", false) };
            Assert.True(save.SaveToFile());
            // The file lands under Breakdowns in that folder with camelCase name, timestamp and
            // hideInGame keys. The entries go under breakdowns with a PascalCase Name.
            JsonElement json = JsonDocument.Parse(File.ReadAllText(Path.Combine(dir, "Breakdowns", "plant.json"))).RootElement;
            Assert.Equal(("Plant", 1700000000123, true), (json.GetProperty("name").GetString(), json.GetProperty("timestamp").GetInt64(), json.GetProperty("hideInGame").GetBoolean()));
            Assert.Equal("Pump", json.GetProperty("breakdowns")[1].GetProperty("Name").GetString());

            // A new save that knows only the file name reads all fields and entries back.
            BreakdownSave loaded = new BreakdownSave { Filename = "plant.json" };
            Assert.True(loaded.LoadFromFile());
            Assert.Equal(("Plant", 1700000000123L, true), (loaded.Name, loaded.Timestamp, loaded.HideInGame));
            Assert.Equal(new[] { ("u1", "Valve", true), ("u2", "Pump", false) }, loaded.entries.Select(e => (e.Uuid, e.Name, e.IsBroken)));
            Assert.False(new BreakdownSave { Filename = "missing.json" }.LoadFromFile());
        }
        finally { Host.PersistentDataPath = old; Directory.Delete(dir, true); }
    }

    [Fact]
    public void PlayerOnTheSpotSeesTheMenuTurnedToTheGazeClicksAnOptionAndLeavingHidesIt()
    {
        GameObject root = Root();
        Player player = ExampleScene.AddPlayer(root, InputProviderType.DesktopFree);
        GameObject spot = Child(root, "Spot", new Vector3(0, 0, 3));
        TeleportingPoint point = spot.AddComponent<TeleportingPoint>();
        SimpleDialogSpot dialog = spot.AddComponent<SimpleDialogSpot>();
        DialogMenu menu = Menu(spot);
        Host.Set(dialog, "spot", point);
        Host.Set(dialog, "menu", menu);
        Host.Set(dialog, "messages", new[] { "Yes", "No" });
        root.SetActive(true);
        Host.MousePosition = new Vector3(640, 360, 0);
        // The player starts at the origin, off the spot at (0, 0, 3), so every option stays
        // inactive.
        Steps(1);
        Assert.All(menu.GetComponentsInChildren<DialogOption>(true), o => Assert.False(o.gameObject.activeSelf));

        // On the spot, the options appear in message order. The first sits 1 ahead of the spot at
        // height 1.8, which is the menu centre height 1.6 plus the 0.2 spacing.
        player.transform.position = new Vector3(0, 0, 3);
        Steps(1);
        DialogOption[] options = menu.GetComponentsInChildren<DialogOption>();
        Assert.Equal(new[] { "Yes", "No" }, options.Select(o => o.Message));
        Assert.True(Vector3.Distance(new Vector3(0, 1.8f, 4), options[0].transform.position) < 1e-4f);

        // With the head yawed 90°, the menu turns to the gaze, and option No now sits 1 along +x
        // at the centre height 1.6.
        player.Hmd.transform.rotation = Quaternion.Euler(0, 90, 0);
        Steps(1);
        Assert.True(Vector3.Distance(new Vector3(1, 1.6f, 3), options[1].transform.position) < 1e-4f);
        // Mouse0 with the pointer at (640, 360) selects No, the option in front of the turned
        // head, and the selection is logged.
        Host.Hold(KeyCode.Mouse0);
        Steps(1);
        Assert.Contains("Log: Dialog option selected: No", Host.Log);

        // Leaving the spot hides all options again.
        Host.Hold();
        player.transform.position = Vector3.zero;
        Steps(1);
        Assert.All(options, o => Assert.False(o.gameObject.activeSelf));
    }

    [Fact]
    public void TestingMessagesBecomeOptionsAndRemovingOneRelaysTheRest()
    {
        GameObject root = Root();
        DialogMenu menu = Menu(root);
        Host.Set(menu, "addTestingMessages", true);
        Host.Set(menu, "testingMessages", new[] { "A", "B", "C" });
        menu.transform.rotation = Quaternion.Euler(0, 90, 0);
        root.SetActive(true);
        // Removing at index 1 before the first step succeeds once and takes B out. A second
        // removal at the same index returns false.
        Assert.True(menu.RemoveDialogOption(1));
        Assert.False(menu.RemoveDialogOption(1));
        Steps(1);

        DialogOption[] options = menu.GetComponentsInChildren<DialogOption>();
        Assert.Equal(new[] { "A", "C" }, options.Select(o => o.Message));
        // The remaining options run from 1.8 down to 1.6 with the 0.2 spacing, and all face the
        // menu's forward, here turned 90°.
        Assert.Equal(new[] { 1.8f, 1.6f }, options.Select(o => Mathf.Round(o.transform.localPosition.y * 100) / 100));
        Assert.All(options, o => Assert.True(Vector3.Angle(menu.transform.forward, o.transform.forward) < 0.01f));
    }

    [Fact]
    public void ToastShowsDimsIgnoresARepeatHidesAfterItsDurationAndTheScreenFades()
    {
        GameObject root = Root();
        Scene(root, new Vector3(9, 0, 0), 9, Shape.Box);
        root.SetActive(true);
        Steps(1);
        Toast toast = Toast.Instance;
        RectTransform container = Host.Get<RectTransform>(toast, "container");
        RawImage tip = Host.Get<RawImage>(toast, "toolTipImage");
        Image screen = ScreenFade.instance.image;

        // While a toast is shown, the screen is dimmed to black at alpha 0.7.
        Toast.DisplayMessage("Hello");
        Steps(3, 0.1f);
        Assert.True(container.gameObject.activeSelf);
        Assert.Equal("Hello", Host.Get<Text>(toast, "text").text);
        Assert.Equal(new Color(0, 0, 0, 0.7f), screen.color);
        // Repeating the same message while it is shown does not restart it. After 0.9 s in all,
        // the screen is undimmed and the container rests at (0, -220, 0) at half scale.
        Toast.DisplayMessage("Hello");
        Steps(6, 0.1f);
        Assert.Equal(new Color(0, 0, 0, 0), screen.color);
        Assert.Equal(new Vector3(0, -220, 0), container.localPosition);
        Assert.Equal(Vector3.one * 0.5f, container.localScale);
        // Showing Hello again does not dim the screen within two steps.
        Toast.DisplayMessage("Hello");
        Steps(2, 0.1f);
        Assert.Equal(0f, screen.color.a);
        // Dim with duration 5 is followed by Plain with dimming turned off, and three steps later
        // the screen is undimmed.
        Toast.DisplayMessage("Dim", 5);
        Steps(1, 0.1f);
        Toast.DisplayMessage("Plain", 5, false);
        Steps(3, 0.1f);
        Assert.Equal(0f, screen.color.a);

        // The tooltip shows the given texture at full scale and shrinks back to zero scale when
        // hidden.
        Texture2D picture = new Texture2D(2, 2);
        Toast.DisplayToolTip(picture);
        Steps(6, 0.1f);
        Assert.Same(picture, tip.texture);
        Assert.Equal(Vector3.one, tip.transform.localScale);
        Toast.HideToolTip();
        Steps(6, 0.1f);
        Assert.Equal(Vector3.zero, tip.transform.localScale);

        // The fade to red takes 1 s. After 0.5 s red is at 0.5, and after 1.1 s the colour is
        // exactly red.
        ScreenFade.instance.Fade(Color.red, 1);
        Steps(5, 0.1f);
        Assert.Equal(0.5f, screen.color.r, 3);
        Steps(6, 0.1f);
        Assert.Equal(Color.red, screen.color);
    }

    /// <summary>
    /// Builds the UI that Toast and ScreenFade need: an undimmed fade image, an inactive toast
    /// container with its Text, and a zero-scale tooltip. It then adds a task at the origin whose
    /// target sits at targetAt, with the given required time and area shape. The ShapeArea is a
    /// plain object set onto the task, not a component.
    /// </summary>
    static ObjectPositionTask Scene(GameObject root, Vector3 targetAt, float requiredTime, Shape shape)
    {
        GameObject canvas = Child(root, "Canvas", Vector3.zero);
        ScreenFade fade = canvas.AddComponent<ScreenFade>();
        fade.image = Child(canvas, "Fade", Vector3.zero).AddComponent<Image>();
        fade.image.color = new Color(0, 0, 0, 0);
        GameObject container = Child(canvas, "Toast", Vector3.zero);
        container.SetActive(false);
        Toast toast = canvas.AddComponent<Toast>();
        Host.Set(toast, "container", container.AddComponent<RectTransform>());
        Host.Set(toast, "text", Child(container, "Text", Vector3.zero).AddComponent<Text>());
        RawImage tip = Child(canvas, "ToolTip", Vector3.zero).AddComponent<RawImage>();
        tip.transform.localScale = Vector3.zero;
        Host.Set(toast, "toolTipImage", tip);

        ObjectPositionTask task = Child(root, "Task", Vector3.zero).AddComponent<ObjectPositionTask>();
        Host.Set(task, "target", Child(root, "Target", targetAt).transform);
        Host.Set(task, "requiredTime", requiredTime);
        ShapeArea area = new ShapeArea();
        Host.Set(area, "areaShape", shape);
        Host.Set(task, "area", area);
        return task;
    }

    /// <summary>
    /// The option prefab is an inactive GameObject with a 0.5×0.15×0.1 collider and a DialogOption
    /// wired to its Text. The menu sits at the parent's position with centre height 1.6, radius 1
    /// and 0.2 between options.
    /// </summary>
    static DialogMenu Menu(GameObject parent)
    {
        GameObject prefab = new GameObject("Option");
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.15f, 0.1f);
        Host.Set(prefab.AddComponent<DialogOption>(), "messageText", Child(prefab, "Text", Vector3.zero).AddComponent<Text>());
        DialogMenu menu = Child(parent, "Menu", parent.transform.position).AddComponent<DialogMenu>();
        Host.Set(menu, "dialogOptionPrefab", prefab.GetComponent<DialogOption>());
        Host.Set(menu, "menuCenterHeight", 1.6f);
        Host.Set(menu, "menuRadius", 1f);
        Host.Set(menu, "distanceBetweenOptions", 0.2f);
        return menu;
    }
}
