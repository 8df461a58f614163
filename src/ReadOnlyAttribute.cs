using UnityEngine;

/// <summary>
/// Marks a serialized field as shown but not editable in the inspector. It only changes how the
/// editor draws the field and does nothing at run time.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute
{
}
