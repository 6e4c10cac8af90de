/*
 * Class attribute that carries an optional name, which is empty when none is given; derived
 * classes inherit it.
 */
using System;

using UnityEngine;

[AttributeUsage (AttributeTargets.Class,Inherited=true)]
public class PrefabAttribute : System.Attribute
{
    private string _name;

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
