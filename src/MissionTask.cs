/*
 * Plain data for one mission step: the action, item or custom condition that completes it,
 * callbacks to run around it, display texts and a Done flag, with no logic of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionTask
{
	public int Group;
	public float Delay;
	public ItemID ItemID;
	public GameObject TrackedObject;
	public string LongDescription = "";
	public PlayerAction RequiredAction;
	public int SaveSpecificTask = -1;
	public Func<bool> CustomCondition = null;
	public Action OnStart = null;
	public Action OnEnd = null;

	public string ShortDescription;

	public Dictionary<string, object> Parameters = new Dictionary<string, object>();

	public bool PauseOnStart = false;

	public bool Done = false;
}
