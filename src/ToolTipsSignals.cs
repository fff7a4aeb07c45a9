/*
 * Data classes for tooltip control: blocking flags, a progress value, an icon, tooltip text with
 * translation parameters, and a target given as a Renderer with a screen offset or as a Transform
 * with a world offset.
 */
using UnityEngine;

public class HidePlayerCursorEvent
{
   public bool Blocked;
}

public class LockToolTipsEvent
{
   public bool Locked;
}

public class SetAdditionalStatusEvent
{
   public float Value;
   public float MaxValue;
   public Transform Target;
}

public class SetTooltipIconEvent
{
   public Sprite Icon;
}

public class SetTooltipEvent
{
   public TooltipType Type;
   public string Text = "";
   public bool IsTranslationKey = true;
   public Color Color = Color.white;
   public TranslationParameter[] TranslationParameters;

   /// <summary>
   /// Leaves Text empty, IsTranslationKey true, Color white and TranslationParameters null.
   /// </summary>
   public SetTooltipEvent()
   {
   }

   /// <summary>
   /// Both overloads mark Text as a translation key; with no params arguments,
   /// TranslationParameters becomes an empty array.
   /// </summary>
   public SetTooltipEvent(TooltipType type,string translationKey,Color color,params TranslationParameter[] parameters)
   {
      Type = type;
      IsTranslationKey = true;
      Text = translationKey;
      Color = color;

      TranslationParameters = parameters;
   }
   
   /// <summary>
   /// Same as the overload above, with Color fixed to white.
   /// </summary>
   public SetTooltipEvent(TooltipType type,string translationKey,params TranslationParameter[] parameters)
   {
      Type = type;
      IsTranslationKey = true;
      Text = translationKey;
      Color = Color.white;

       TranslationParameters = parameters;
   }
}

public class ToggleTooltipEvent
{
   public bool Enabled = true;
}

public class PassTooltipTargetEvent
{
   public Renderer Target;
   public Vector2 ScreenOffset = Vector2.zero;

   public Transform TargetByTransform;
   public Vector3 WorldOffset = Vector3.zero;
}

public class PassTooltipProgressBarEvent
{
   public float Progress;
}
