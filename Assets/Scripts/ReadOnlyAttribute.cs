using UnityEngine;

/// <summary>
/// Inspector attribute: shows a field without letting it be edited.
/// </summary>
public class ReadOnlyAttribute : PropertyAttribute {
}
