/*
 * Swaps the materials on the renderers under a target transform when the breakdown point is marked
 * broken, and puts the saved materials back when it is marked fixed. SetBroken passes the new
 * state to the base class first and then calls Set or Restore. The dictionary of original material
 * arrays is filled by Set and emptied by Restore, so the two calls are meant to alternate.
 */
using System.Collections.Generic;
using BELVONO.Scenarios;
using UnityEngine;

public class BreakdownPointMaterials : BreakdownPoint
{
    public Transform target;
    public List<Material> replacementMaterials;

    /// <summary>
    /// Holds, for each renderer, the material array it had before Set swapped it; Restore writes
    /// these back and then clears the dictionary.
    /// </summary>
    private Dictionary<Renderer, Material[]> originalMaterials = new Dictionary<Renderer, Material[]>();

    public override void SetBroken(bool isBroken)
    {
        base.SetBroken(isBroken);

        if (isBroken)
        {
            Set();
        }
        else
        {
            Restore();
        }
    }

    private void Set()
    {
        Debug.Log("SET!");

        // Only active renderers in the target's hierarchy, the target included, are found, because
        // GetComponentsInChildren skips inactive objects by default.
        Renderer[] renderers = target.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            // The snapshot is stored before the slots below are rewritten.
            originalMaterials.Add(renderer, renderer.sharedMaterials);

            Material[] sharedMaterials = renderer.sharedMaterials;

            for (int i = 0; i < sharedMaterials.Length; i++)
            {
                // A slot whose material has no same-named replacement keeps its original material.
                sharedMaterials[i] = FindReplacementMaterial(sharedMaterials[i], out _);
            }

            renderer.materials = sharedMaterials;
        }
    }

    private void Restore()
    {
        foreach (KeyValuePair<Renderer, Material[]> entry in originalMaterials)
        {
            entry.Key.sharedMaterials = entry.Value;
        }

        originalMaterials.Clear();
    }

    /// <summary>
    /// Searches the list in order and returns the first replacement whose name equals the
    /// original's; with no match it returns the original and sets swapped to false.
    /// </summary>
    private Material FindReplacementMaterial(Material originalMaterial, out bool swapped)
    {
        foreach (Material replacementMaterial in replacementMaterials)
        {
            if (replacementMaterial.name == originalMaterial.name)
            {
                swapped = true;
                return replacementMaterial;
            }
        }

        swapped = false;

        return originalMaterial;
    }
}
