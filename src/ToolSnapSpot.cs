/*
 * Lets tools of one required type snap into this trigger area. Matching tools inside the trigger
 * are tracked, and their OnDrop and OnPick events are subscribed. A drop tries to snap the tool
 * when the spot is empty, and picking the snapped tool tries to release it. The visualization is
 * focused while any matching tool is in range and marked used while a tool is snapped. Snapping
 * and release are published on the three streams.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ToolSnapSpot : MonoBehaviour
{
    [SerializeField]
    private ToolType requiredToolType;

    [SerializeField]
    private InteractionVisualization toolSnapSpotVisualization;

    [SerializeField]
    private Tool toolSnappedAtStart;

    private Collider snappingArea;

    /// <summary>
    /// Tools currently subscribed to; Add and Remove skip duplicates and absent tools.
    /// </summary>
    private List<Tool> matchingToolsInRange;

    /// <summary>
    /// Restored as the tool's parent on release.
    /// </summary>
    private Transform snappedToolDefaultParent;

    private Subject<Tool> toolEnteredSubject = new Subject<Tool>();

    private Subject<Tool> toolLeftSubject = new Subject<Tool>();
    
    private Subject<bool> spotOccupiedSubject = new Subject<bool>();

    public IObservable<Tool> ToolEnteredStream => toolEnteredSubject.AsObservable();

    public IObservable<Tool> ToolLeftStream => toolLeftSubject.AsObservable();

    public IObservable<bool> SpotOccupiedStream => spotOccupiedSubject.AsObservable();

    public Tool SnappedTool { get; private set; }

    public bool Occupied { get; private set; }

    private void Awake()
    {
        snappingArea = GetComponent<Collider>();
        snappingArea.isTrigger = true;
        matchingToolsInRange = new List<Tool>();
    }

    private void Start()
    {
        if (toolSnappedAtStart)
        {
            TrySnapDefaultTool();
        }
    }

    private void TrySnapDefaultTool()
    {
        if (toolSnappedAtStart.ToolType != requiredToolType)
        {
            throw new Exception("ToolType of default tool mismaching required tool type. Can not snap.");
        }

        // The default tool is added to the tracked list even if it is outside the trigger, so its
        // later pick events can release it.
        AddMatchingTool(toolSnappedAtStart);
        TrySnapTool(toolSnappedAtStart);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (CheckColliderHasMatchingTool(other, out Tool tool))
        {
            AddMatchingTool(tool);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (CheckColliderHasMatchingTool(other, out Tool tool))
        {
            RemoveMatchingTool(tool);
        }
    }

    private bool CheckColliderHasMatchingTool(Collider collider, out Tool tool)
    {
        tool = collider.GetComponent<Tool>();
        // Colliders without a Tool, or with a Tool of another type, are ignored.
        return tool != null && tool.ToolType == requiredToolType;
    }

    private void AddMatchingTool(Tool tool)
    {
        if (matchingToolsInRange.Contains(tool))
        {
            return;
        }

        matchingToolsInRange.Add(tool);

        tool.OnDrop += TrySnapTool;
        tool.OnPick += TryReleaseTool;

        // This must be set in the inspector or through Setup before a matching tool arrives.
        toolSnapSpotVisualization.IsFocused = true;
    }

    private void RemoveMatchingTool(Tool tool)
    {
        if (!matchingToolsInRange.Contains(tool))
        {
            return;
        }

        matchingToolsInRange.Remove(tool);

        tool.OnDrop -= TrySnapTool;
        tool.OnPick -= TryReleaseTool;

        toolSnapSpotVisualization.IsFocused = matchingToolsInRange.Count > 0;
    }

    private void TrySnapTool(Tool tool)
    {
        if (SnappedTool)
        {
            return;
        }

        // The tool can refuse the snap, and the spot then stays empty.
        if (!tool.TrySnapTo(this))
        {
            return;
        }

        SnapTool(tool);
    }

    private void TryReleaseTool(Tool tool)
    {
        if (tool != SnappedTool)
        {
            return;
        }

        // On refusal the tool stays snapped here, so a later pick can release it.
        if (!SnappedTool.TryUnsnapFrom(this))
        {
            return;
        }

        ReleaseTool();
    }

    private void SnapTool(Tool tool)
    {
        SnappedTool = tool;

        snappedToolDefaultParent = SnappedTool.transform.parent;
        // Freezing position and rotation keeps physics from moving the tool away from the zeroed
        // local pose set below.
        SnappedTool.Constrain(RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation);

        SnappedTool.transform.SetParent(this.transform);
        SnappedTool.transform.localPosition = Vector3.zero;
        SnappedTool.transform.localRotation = Quaternion.identity;

        toolEnteredSubject.OnNext(SnappedTool);
        spotOccupiedSubject.OnNext(true);

        toolSnapSpotVisualization.IsUsed = true;

        // Occupied changes only after the streams fire, so a subscriber that reads Occupied inside
        // OnNext still sees false.
        Occupied = true;
    }

    private void ReleaseTool()
    {
        SnappedTool.transform.parent = snappedToolDefaultParent;
        SnappedTool.ClearConstrains();

        toolLeftSubject.OnNext(SnappedTool);
        spotOccupiedSubject.OnNext(false);
        // This is cleared after the streams fire, so subscribers receive the leaving tool.
        SnappedTool = null;

        toolSnapSpotVisualization.IsUsed = false;

        Occupied = false;
    }

    /// <summary>
    /// Used for dynamic spawning and setting up in runtime.
    /// </summary>
    public void Setup(ToolType requiredToolType, Tool toolSnappedAtStart, InteractionVisualization toolSnapSpotVisualization)
    {
        // For the default tool to be snapped, call this before Start runs.
        this.requiredToolType = requiredToolType;
        this.toolSnappedAtStart = toolSnappedAtStart;
        this.toolSnapSpotVisualization = toolSnapSpotVisualization;
    }
}
