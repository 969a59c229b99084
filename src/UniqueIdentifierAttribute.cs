/*
 * Empty PropertyAttribute subclass with no data, used only as a marker on fields.
 */
using UnityEngine;

public class UniqueIdentifierAttribute : PropertyAttribute
{
    
}
