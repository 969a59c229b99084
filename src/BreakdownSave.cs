/*
 * Writes a named set of breakdown entries to a JSON file in the "Breakdowns" folder and reads one
 * back. SaveToFile writes the name, timestamp and hide flag, plus each entry's Uuid, Name and
 * IsBroken. LoadFromFile parses the same keys and rebuilds the entries as BreakdownEntry objects.
 * Both methods build the path from Filename through PathUtils, so Filename must be set before
 * either call.
 */
using System.Collections.Generic;
using System.IO;
using BELVONO.Scenarios;
using BELVONO.Utils;
using UnityEngine;

public class BreakdownSave
{
    public List<IBreakdownEntry> entries;

    public string Name { get; set; }
    public string Filename { get; set; }
    public long Timestamp { get; set; }
    public bool HideInGame { get; set; }

    public bool SaveToFile()
    {
        string path = PathUtils.GetPath(Filename, "Breakdowns");

        // Save
        JSONObject rootNode = new JSONObject(root =>
        {
            root.AddField("name", Name);
            root.AddField("timestamp", Timestamp);
            root.AddField("hideInGame", HideInGame);

            root.AddField("breakdowns", breakdowns =>
            {
                foreach (IBreakdownEntry entry in entries)
                {
                    JSONObject newEntry = new JSONObject();
                    newEntry.AddField("Uuid", entry.Uuid);
                    newEntry.AddField("Name", entry.Name);
                    newEntry.AddField("IsBroken", entry.IsBroken);

                    breakdowns.Add(newEntry);
                }
            });
        });
        
        // Only an access-denied error is caught and reported as false; any other IO exception
        // propagates to the caller.
        try
        {
            File.WriteAllText(path, rootNode.ToString(true));
            return true;
        }
        catch (System.UnauthorizedAccessException)
        {
            Debug.Log($"Failed to save file: {path}");
            return false;
        }
    }

    public bool LoadFromFile()
    {
        string path = PathUtils.GetPath(Filename, "Breakdowns");

        // A missing file returns false and leaves every property unchanged.
        if (!File.Exists(path))
        {
            return false;
        }
        
        JSONObject rootNode = new JSONObject(File.ReadAllText(path));

        List<IBreakdownEntry> entries = new List<IBreakdownEntry>();

        foreach (JSONObject field in rootNode.GetField("breakdowns").list)
        {
            string uuid = field.GetField("Uuid").str;
            string name = field.GetField("Name").str;
            bool isBroken = field.GetField("IsBroken").b;

            entries.Add(new BreakdownEntry(uuid, name, isBroken));
        }

        Name = rootNode.GetField("name").str;
        Timestamp = rootNode.GetField("timestamp").i;
        HideInGame = rootNode.GetField("hideInGame").b;

        // The entry list is replaced as a whole rather than merged with the previous entries.
        this.entries = entries;

        return true;
    }
}
