/*
 * Groups the saved modifiers for one state type, identified by an integer state type ID.
 */
using System;

[Serializable]
public class AnimalStatusesModifiers
{
    public int EnumStateTypeID;
    public AnimalStatusesModifier[] Modifier;
}
