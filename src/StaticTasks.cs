/*
 * Two data classes: one holds an int defaulting to 1, the other a module function with Built
 * defaulting to true.
 */
using UnityEngine;

public class ChangeSyringesSamplersCountEvent
{
   public int Value = 1;
}

public class ModuleBuildEvent
{
   public ModuleFunctionType Function;
   public bool Built = true;
}
