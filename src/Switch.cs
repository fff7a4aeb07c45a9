/*
 * Toggles between on and off. Use flips the state, and each change updates the left tooltip,
 * invokes the matching UnityEvent and sets the matching animator trigger. TurnOff forces the off
 * state and invokes the off callbacks only when the switch was on.
 */
using UnityEngine;
using UnityEngine.Events;

public class Switch : Interactable
{
   [SerializeField] private Animator _anim;
   [SerializeField] private string _whileOnTooltip = "Turn off";
   [SerializeField] private string _whileOffTooltip = "Turn on";
   [SerializeField] private UnityEvent _onTurnOn;
   [SerializeField] private UnityEvent _onTurnOff;
   [SerializeField] private CursorType CursorTypeOff = CursorType.Off;
   /// <summary>
   /// Starts off unless set otherwise in the inspector; Initialize always shows the off tooltip.
   /// </summary>
   [SerializeField] private bool _turnedOff = true;

   protected override void Initialize()
   {
      base.Initialize();
      TooltipsHandler.SetLeftTooltip(_whileOffTooltip);
   }

   public void TurnOff()
   {
      if (!_turnedOff)
         SetOff();

      _turnedOff = true;
   }
   
   public override void Use()
   {
      if (_turnedOff)
         SetOn();
      else
         SetOff();

      // The flag flips after SetOn or SetOff has run, so their ShowInfo calls still see the
      // previous state.
      _turnedOff = !_turnedOff;
   }

   private void SetOn()
   {
      TooltipsHandler.SetLeftTooltip(_whileOnTooltip);
      _onTurnOn.Invoke();
      
      if (_anim)
         _anim.SetTrigger("On");
      
      ShowInfo();
   }

   private void SetOff()
   {
      TooltipsHandler.SetLeftTooltip(_whileOffTooltip);
      _onTurnOff.Invoke();
      
      if (_anim)
         _anim.SetTrigger("Off");
      
      ShowInfo();
   }

   public override void ShowInfo()
   {
      // Cursor and info change only while the player is focusing this switch.
      if (_player.FocusedInteractable() != this)
         return;
      
      if (_turnedOff)
         TooltipsHandler.SetDefaultCursor();
      else
         TooltipsHandler.SetCursor(CursorTypeOff);
      
      base.ShowInfo();
   }
}
