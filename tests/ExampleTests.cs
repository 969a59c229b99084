/*
 * Runs the built example scene through text input lines, each passed to Program.Frame and followed
 * by a scene step, and checks one session. Dragging the wrench onto the stand snaps it there,
 * completes the task, and shows and logs the toast. Dragging it back off releases the stand and
 * logs the pick and the drop, and Escape makes the host request a quit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExampleTests : SceneTest
{
    [Fact]
    public void CarryingTheWrenchOntoTheStandSnapsItCompletesTheTaskAndToastsIt()
    {
        ExampleScene scene = ExampleScene.Build();
        scene.Root.SetActive(true);
        foreach (string line in new[] { "640 360", "Mouse0 640 360", "Mouse0 720 360", "Mouse0 802 360", "802 360", "", "", "", "", "", "", "" })
        {
            Program.Frame(line);
            scene.Step();
        }

        Assert.Same(scene.Tool, scene.Spot.SnappedTool);
        Assert.Equal(scene.Spot.transform.position, scene.Tool.transform.position);
        Assert.True(scene.Task.IsCompleted);
        Assert.Equal("Well done!", scene.ToastText.text);
        Assert.Contains("Log: Toast: Well done!", Host.Log);

        foreach (string line in new[] { "Mouse0 802 360", "Mouse0 640 360", "640 360" })
        {
            Program.Frame(line);
            scene.Step();
        }
        Assert.Null(scene.Spot.SnappedTool);
        Assert.Equal(new[] { "Log: Picked Wrench", "Log: Dropped Wrench" }, Host.Log.Where(l => l.Contains("Wrench")).TakeLast(2));

        Program.Frame("Escape");
        scene.Step();
        Assert.True(Host.QuitRequested);
    }
}
