/*
 * Attribute that tags a class with a name string and a Persistent flag; the one-argument
 * constructor leaves Persistent false.
 */
using System;

/// <summary>
/// Attaches the asset`s path to a class.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = true)]
public class PrefabAttribute : Attribute
{
    public readonly string Name;
    public readonly bool Persistent;

    public PrefabAttribute(string name, bool persistent)
    {
        this.Name = name;
        this.Persistent = persistent;
    }
    public PrefabAttribute(string name)
    {
        this.Name = name;
        this.Persistent = false;
    }
}
