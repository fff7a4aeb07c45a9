using System;
using UnityEngine;

/// <summary>
/// Shows a field in the inspector without letting it be edited. Allowed on properties too, for
/// auto-property backing fields and inspector-only getters.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class ReadOnlyAttribute : PropertyAttribute
{
}
