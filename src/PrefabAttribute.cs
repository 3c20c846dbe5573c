using UnityEngine;
using System;

/// <summary>
/// Used to denote GameObjects intended to be PREFABS
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : System.Attribute
{
    private string _name;

    /// <summary>
    /// Name is empty, never null, when no name is given.
    /// </summary>
    public PrefabAttribute()
    {
        _name = string.Empty;
    }

    public PrefabAttribute(string name)
    {
        _name = name;
    }

    public string Name { get { return _name; } }
}
