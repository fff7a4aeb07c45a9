/*
 * Serializable record for one interaction option. It holds the interactable type it applies to,
 * the action, whether that action is forbidden, and the cursor, sound, tooltip and warning text
 * with their translation parameters. Tools adjust these fields before the base class displays
 * them.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public class Interaction
{
	public Interaction()
	{
	}

	public Interaction(string info, InteractableTypes intaraction, InteractionTypes toDo, bool forbidden = false, CursorType cursor = CursorType.Press, SoundID sound = SoundID.UNASSIGNED)
	{
		LeftTooltip = info;
		InteractionObject = intaraction;
		Action = toDo;
		ActionForbidden = forbidden;
		CursorType = cursor;
		InteractionSound = sound;
	}

	/// <summary>
	/// Clears text, parameters and sound and restores the Press cursor. ActionForbidden, Action,
	/// InteractionObject and WarningColor are left unchanged.
	/// </summary>
	public void ResetTooltip()
	{
		CursorType = CursorType.Press;
		LeftTooltip = "";
		Warning = "";
		LeftTooltipParameters = new TranslationParameter[0];
		WarningeParameters = new TranslationParameter[0];
		InteractionSound = SoundID.UNASSIGNED;
	}

	/// <summary>
	/// default(Color) is transparent black, so a call without a colour sets WarningColor to that
	/// rather than to the white field default.
	/// </summary>
	public void SetInfo(string leftTooltip = "", string warning = "", Color warningColor = default(Color))
	{
		LeftTooltip = leftTooltip;
		Warning = warning;
		this.WarningColor = warningColor;
	}
	
	public bool ActionForbidden;
	public InteractableTypes InteractionObject;
	public SoundID InteractionSound;
	public CursorType CursorType = CursorType.Press;
	public InteractionTypes Action = InteractionTypes.OnlyFocus;

	public string LeftTooltip = "";
	public string Warning = "";
	public TranslationParameter[] LeftTooltipParameters = new TranslationParameter[0];
	public TranslationParameter[] WarningeParameters = new TranslationParameter[0];

	public Color WarningColor = Color.white;
}
