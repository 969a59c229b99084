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

        Program.Frame("Escape");
        scene.Step();
        Assert.True(Host.QuitRequested);
    }
}
