using UnityEngine;
using Zenject;

/// <summary>
/// Marker signal with no payload.
/// </summary>
public class VehicleCanGoEvent{}
