/*
 * Two fade data classes, each holding a duration of 0.5 unless the constructor that takes a
 * duration is used.
 */
using UnityEngine;

public class FadeInEvent
{
   public float Duration = 0.5f;
   
   public FadeInEvent()
   {
   }
   
   public FadeInEvent(float duration)
   {
      Duration = duration;
   }
}

public class FadeOutEvent
{
   public float Duration = 0.5f;
   
   public FadeOutEvent()
   {
   }
   
   public FadeOutEvent(float duration)
   {
      Duration = duration;
   }
}
