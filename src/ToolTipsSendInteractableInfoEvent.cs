/*
 * Tooltip data for an interactable: left and right option labels, warnings with colours defaulting
 * to red, a name and a cursor type.
 */
using UnityEngine;

public class ToolTipsSendInteractableInfoEvent
{
   public Interactable InteractableObject;
   public string LeftOption = "";
   public string RightOption = "";
   public Color RightWarningColor = Color.red;
   public string LeftWarning = "";
   public Color LeftWarningColor = Color.red;
   public string RightWarning = "";
   public string Name = "";
   public CursorType CursorType;
}
