/*
 * Marker attribute for fields that holds no data; any effect comes from code that looks for it.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field)]
public class SortEnum : PropertyAttribute
{
  public SortEnum()
  {

  }
}
