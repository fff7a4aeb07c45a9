/*
 * Base parameter whose name is set only by subclasses and is empty by default, with Value holding
 * any boxed object.
 */
using UnityEngine;

public class AnalyticsParameter
{
    public string ParameterName { get; protected set; } = "";
    public object Value;
}
