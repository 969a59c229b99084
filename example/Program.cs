// The start: plays Unity's part for one small scene. It builds the scene under an inactive root, sets the
// components' serialized fields (private ones by reflection, as Unity's scene loader does), activates it,
// then steps one frame for each line of standard input: the KeyCode names on the line are held (Mouse0 and
// Mouse1 are the mouse buttons) and two numbers move the mouse to that pixel.
using System;
using System.Globalization;
using System.Linq;
using BELVONO.Input;
using BELVONO.Interaction;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        ExampleScene scene = ExampleScene.Build();
        scene.Root.SetActive(true);
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Frame(line);
            scene.Step();
        }
    }

    /// <summary>Holds the keys a line names and moves the mouse to the pixel it gives.</summary>
    public static void Frame(string line)
    {
        string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = words.Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).Where(n => !float.IsNaN(n)).ToArray();
        Host.Hold(words.Where(w => !char.IsDigit(w[0]) && w[0] != '-').Select(w => Enum.Parse<KeyCode>(w, true)).ToArray());
        if (numbers.Length >= 2) Host.MousePosition = new Vector3(numbers[0], numbers[1], 0);
    }
}

/// <summary>
/// A desktop player looking at a wrench on a table and a stand for it; a task asks to put the wrench on
/// the stand, with a toast at its start and its end.
/// </summary>
public class ExampleScene
{
    public GameObject Root;
    public Player Player;
    public Tool Tool;
    public ToolSnapSpot Spot;
    public ObjectPositionTask Task;
    public Text ToastText;
    string shownToast;

    public static ExampleScene Build()
    {
        ExampleScene scene = new ExampleScene();
        GameObject root = scene.Root = new GameObject("Scene");
        root.SetActive(false);

        scene.Player = AddPlayer(root, InputProviderType.DesktopFree);

        GameObject wrench = Child(root, "Wrench", new Vector3(0, 1.6f, 2));
        wrench.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        wrench.AddComponent<Rigidbody>();
        wrench.AddComponent<Pickable>();
        GameObject wrenchHead = Child(wrench, "Head", new Vector3(0, 0.08f, 0));
        RotatePartToolAddOn spin = wrench.AddComponent<RotatePartToolAddOn>();
        Host.Set(spin, "partToRotate", wrenchHead.transform);
        Host.Set(spin, "holdRotation", new Vector3(0, 0, 5));
        scene.Tool = wrench.AddComponent<Tool>();
        Host.Set(scene.Tool, "toolType", ToolType.Wrench);

        GameObject stand = Child(root, "Stand", new Vector3(0.5f, 1.6f, 2));
        stand.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.02f);
        GameObject marker = Child(stand, "Marker", Vector3.zero);
        marker.AddComponent<MeshFilter>();
        marker.AddComponent<MeshRenderer>();
        scene.Spot = stand.AddComponent<ToolSnapSpot>();
        Host.Set(scene.Spot, "requiredToolType", ToolType.Wrench);
        Host.Set(scene.Spot, "toolSnapSpotVisualization", marker.AddComponent<MeshInteractionVisualization>());

        GameObject taskObject = Child(root, "Put the wrench on the stand", stand.transform.position);
        scene.Task = taskObject.AddComponent<ObjectPositionTask>();
        Host.Set(scene.Task, "target", wrench.transform);
        Host.Set(scene.Task, "requiredTime", 0.1f);
        ShapeArea area = new ShapeArea();
        Host.Set(area, "size", new Vector3(0.2f, 0.2f, 0.2f));
        Host.Set(scene.Task, "area", area);
        ToastAddOn atStart = taskObject.AddComponent<ToastAddOn>();
        atStart.message = "Put the wrench on the stand";
        ToastAddOn atEnd = taskObject.AddComponent<ToastAddOn>();
        atEnd.showAtStart = false;
        atEnd.showAtEnd = true;
        atEnd.message = "Well done!";

        GameObject canvas = Child(root, "Canvas", Vector3.zero);
        canvas.AddComponent<Canvas>();
        GameObject fade = Child(canvas, "Fade", Vector3.zero);
        ScreenFade screenFade = canvas.AddComponent<ScreenFade>();
        screenFade.image = fade.AddComponent<Image>();
        screenFade.image.color = new Color(0, 0, 0, 0);
        GameObject container = Child(canvas, "Toast", Vector3.zero);
        container.SetActive(false);
        Toast toast = canvas.AddComponent<Toast>();
        Host.Set(toast, "container", container.AddComponent<RectTransform>());
        Host.Set(toast, "text", scene.ToastText = Child(container, "Text", Vector3.zero).AddComponent<Text>());
        Host.Set(toast, "toolTipImage", Child(canvas, "ToolTip", Vector3.zero).AddComponent<RawImage>());
        root.AddComponent<KeyboardShortcuts>();

        scene.Tool.OnPick += tool => Debug.Log("Picked " + tool.name);
        scene.Tool.OnDrop += tool => Debug.Log("Dropped " + tool.name);
        UniRx.ObservableExtensions.Subscribe(scene.Spot.ToolEnteredStream, tool => Debug.Log("Snapped " + tool.name + " to " + scene.Spot.name));
        scene.Task.OnComplete += () => Debug.Log("Task completed: " + scene.Task.name);
        return scene;
    }

    /// <summary>A player rig: the head (Hmd with its camera) 1.6 above the rig, two hands, no trackers; it initializes itself in Start.</summary>
    public static Player AddPlayer(GameObject root, InputProviderType providerType)
    {
        GameObject rig = Child(root, "Player", Vector3.zero);
        GameObject head = Child(rig, "Hmd", new Vector3(0, 1.6f, 0));
        head.AddComponent<Camera>();
        Player player = rig.AddComponent<Player>();
        Host.Set(player, "hmd", head.AddComponent<Hmd>());
        Host.Set(player, "leftHand", Child(rig, "LeftHand", new Vector3(-0.3f, 1.2f, 0.3f)).AddComponent<Hand>());
        Host.Set(player, "rightHand", Child(rig, "RightHand", new Vector3(0.3f, 1.2f, 0.3f)).AddComponent<Hand>());
        Host.Set(player, "trackers", new Tracker[0]);
        Host.Set(player, "InitializeInStart", true);
        player.providerType = providerType;
        return player;
    }

    /// <summary>Runs one frame and reports a toast that appeared on screen.</summary>
    public void Step()
    {
        Host.Step();
        string text = ToastText.gameObject.activeInHierarchy ? ToastText.text : null;
        if (text != shownToast && text != null) Debug.Log("Toast: " + text);
        shownToast = text;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 position)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.position = position;
        return child;
    }
}
