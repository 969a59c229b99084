/*
 * Lazily created singleton that keeps a list of all registered tools and a list of held tools.
 * Register and unregister publish the tool on their streams before changing the list. Queries
 * filter either list by ToolType.
 */
using System;
using System.Collections.Generic;
using UniRx;

public class ToolsManager
{
    private static ToolsManager instance;

    private Subject<Tool> toolUnregisteredSubject = new Subject<Tool>();

    private Subject<Tool> toolRegisteredSubject = new Subject<Tool>();

    public IObservable<Tool> ToolUnregisteredStream => toolUnregisteredSubject.AsObservable();

    public IObservable<Tool> ToolRegisteredStream => toolRegisteredSubject.AsObservable();

    /// <summary>
    /// Only read here; callers fill it through the public list.
    /// </summary>
    public List<Tool> HeldTools { get; private set; }

    public List<Tool> AllTools { get; private set; }

    public static ToolsManager Instance => instance ?? (instance = new ToolsManager());

    public ToolsManager()
    {
        HeldTools = new List<Tool>();
        AllTools = new List<Tool>();
    }

    public void RegisterTool(Tool tool)
    {
        // The tool is published before it is added, so subscribers do not see it in AllTools yet.
        // Registering a tool twice adds it twice.
        toolRegisteredSubject.OnNext(tool);

        AllTools.Add(tool);
    }

    public void UnregisterTool(Tool tool)
    {
        // The event fires even for a tool that is not registered, and Remove deletes only its
        // first entry.
        toolUnregisteredSubject.OnNext(tool);

        AllTools.Remove(tool);
    }

    public List<Tool> GetTools(ToolType toolType)
    {
        // Returns a new list, so callers can change it without affecting AllTools.
        List<Tool> tools = new List<Tool>();
        foreach (var tool in AllTools)
        {
            if (tool.ToolType == toolType)
            {
                tools.Add(tool);
            }
        }
        return tools;
    }

    public IEnumerable<Tool> GetHeldTools(ToolType toolType)
    {
        // Lazy: changing HeldTools while the caller is iterating makes the list enumerator throw.
        foreach (var tool in HeldTools)
        {
            if (tool.ToolType == toolType)
            {
                yield return tool;
            }
        }
    }
}
