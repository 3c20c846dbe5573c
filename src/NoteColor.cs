using UnityEngine;

/// <summary>
/// Enum that describes what color a Note should be (red, green, blue).
/// </summary>
public enum NoteColor
{
    /// <summary>
    /// Unity stores enums by their integer value, so renumbering changes what saved data means.
    /// </summary>
    RED = 0,
    GREEN = 1,
    BLUE = 2,
}
