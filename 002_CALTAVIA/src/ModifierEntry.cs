/*
 * Serializable pair linking a ModifierType key to a double value.
 */
using System;

[Serializable]
public class ModifierEntry {

    public ModifierType Key;
    public double Value;

}
