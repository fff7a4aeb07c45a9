/*
 * Lets a held razor shave fur around an animal's wound while the animal is on a surgery module.
 * Each held frame, Update picks the nearest wound, moves the razor model, updates tooltips and
 * shaves, in that order. Entering usable mode detaches the model and tweens it onto the wound
 * under a temporary camera. While a tween runs, _lockRefreshingRazorModelPos blocks repositioning,
 * re-entry and exit. Shaving cuts the animal's shader at the focused texture point and reads
 * coverage from a splat map at the wound's UV; at 100 percent the wound is cut out.
 */
using DG.Tweening;
using UnityEngine;
using Zenject;

public class Razor : Interactable
{
   [SerializeField] private GameObject _razorModel = null;
   [SerializeField] private float _strength = 20f;
   [SerializeField] private float _size = 0.7f;
   [SerializeField] private float _cuttingDistance = 0.1f;
   [SerializeField] private Transform _furrEffectPoint = null;
   [SerializeField] private float _distToEnterUsableMode = 0.16f;
   [SerializeField] private float _closestDistanceToTarget = 0.05f;
   /// <summary>
   /// Passed to the healing manager as the camera distance from the wound when usable mode starts.
   /// </summary>
   [SerializeField][Range(0, 1)] private float _distToWound = 0.4f;
   [SerializeField] private LayerMask _animalsMask = ~0;
   [SerializeField] private CursorType _razorCursor = CursorType.Shave;
   [SerializeField] private Vector3 _offsetPosition = new Vector3(0.03f, 0.05f, -0.01f);

   [Inject] private readonly HealingManager _healingManager;
   [Inject] private readonly InputData _input;
   [Inject] private readonly AudioClipDataBase _audioClips;
   [Inject] private readonly LayerMasks _layerMasks;
   [Inject] private readonly GameplaySettings _gameplaySettings;
   /// <summary>
   /// Cached from the animal when the nearest wound changes; CountShavedPercent reads it back every
   /// shaving frame.
   /// </summary>
   private RenderTexture _skinSplatMap;
   /// <summary>
   /// UV of the wound on the animal mesh, found by a raycast in RefreshNearestWound; the point
   /// sampled for coverage.
   /// </summary>
   private Vector2 _uvPos = Vector2.zero;
   private Quaternion _startModelRoot;
   private Vector3 _startModelPos;
   private Collider _coll;
   private AnimalInfo _animal;
   private Wound _nearestWound;
   private AudioSource _audioSource;
   /// <summary>
   /// True while an enter or exit tween is moving the model; it also makes AbleToEnterUsableMode
   /// and OnExitUsableMode refuse.
   /// </summary>
   private bool _lockRefreshingRazorModelPos;
   /// <summary>
   /// Holds the last AbleToEnterUsableMode result, so tooltips change only when that result flips.
   /// </summary>
   private bool _inCuttingDist;
   /// <summary>
   /// Camera-to-razor distance from the last frame the animal was focused; keeps the model at the
   /// same depth when focus leaves it.
   /// </summary>
   private float _lastDistance;
   private Camera _camera;
   /// <summary>
   /// Seconds of shaving counted when coverage cannot be read; converts to progress at 30 percent
   /// per second.
   /// </summary>
   private float _shaderDoesNotWorkTimer;
   /// <summary>
   /// Previous progress value, used to emit fur particles only for the increase since the last
   /// frame.
   /// </summary>
   private float _lastPercent;

   protected override void InitializeAtAwake()
   {
      base.InitializeAtAwake();
      _audioSource = GetComponent<AudioSource>();
      _coll = GetComponent<Collider>();
   }

   protected override void Initialize()
   {
      base.Initialize();
      TooltipsHandler.SetAdditionalInfoText("");
      _audioSource.clip = _audioClips.GetClip(SoundID.Tool_Shaver_Loop);
      _startModelRoot = _razorModel.transform.localRotation;
      _startModelPos = _razorModel.transform.localPosition;
      _camera = Camera.main;
   }

   private void Update()
   {
      // Everything below depends on the razor being in hand; the order matters because shaving
      // uses the wound and UV that RefreshNearestWound just set.
      if (!IsHeld())
         return;

      RefreshNearestWound();
      RefreshRazorPosition();
      CheckForChangeTooltips();
      Shaving();
   }

   public bool IsInCuttingDistance()
   {
      if (_nearestWound == null)
         return false;

      // Measured from the focused point to the wound's position transform, not to the razor model.
      return Vector3.Distance(_player.FocusedPoint(), _nearestWound.Position.position) < _cuttingDistance;
   }

   #region Pickupable

   public override void OnPickUp()
   {
      base.OnPickUp();
      if(TooltipsHandler)
         TooltipsHandler.SetAdditionalInfoText("");
      
      // Reset so the first CheckForChangeTooltips after pickup sees a change when a wound is
      // reachable.
      _inCuttingDist = false;
   }

   public override void OnDrop()
   {
      base.OnDrop();
      // Clears any follow point set by WoundFocusedTooltip.
      _healingManager.SetFollowPointForArea(null);
   }

   #endregion

   private void RefreshRazorPosition()
   {
      if (!InUsableMode)
         return;

      if (_lockRefreshingRazorModelPos)
         return;
      
      Vector3 pos;
      
      Vector3 camPos = _camera.transform.position;
      Vector3 ray = _player.FocusedPoint() - camPos;
      ray = ray.normalized;

      if (_player.FocusedInteractable() == null || _player.FocusedInteractable().InteractableType != InteractableTypes.Animal)
      {
         // Cursor is off the animal: keep the model on the camera ray at the remembered distance
         // instead of snapping to whatever is focused.
         pos = camPos + ray * _lastDistance;
      }
      else
      {
         Quaternion startRot = Quaternion.LookRotation(-_nearestWound.Position.forward);
         // Faces the model against the wound's forward axis, tilted 25 degrees about X.
         _razorModel.transform.rotation = startRot * Quaternion.Euler(25, 0, 0);
   
         pos = _player.FocusedPoint();
         Vector3 distance = pos - camPos;
         _lastDistance = distance.magnitude;
      }
      _razorModel.transform.position = pos;
   }

   private void RefreshNearestWound()
   {
      // Skipped in usable mode so the wound being shaved, and its UV, stay fixed during a session.
      if (_player.UsableMode)
         return;

      AnimalInteraction focused = _player.FocusedInteractable() as AnimalInteraction;
      AnimalInfo info = focused ? focused.AnimalInfo : null;

      // A null focus keeps the previous animal, so the razor still knows the animal after the
      // cursor leaves it.
      if (_animal != info && info != null)
         _animal = info;

      if (_animal == null)
         return;

      if (!_animal.Interaction.IsOnModule(ModuleFunctionType.Surgery))
         return;

      // Open wounds are preferred; a cut-out wound is chosen only when none is left open.
      Wound woundBeingCleaned = _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.Wound);

      if (woundBeingCleaned == null)
         woundBeingCleaned = _animal.Wounds.NearestWound(_player.FocusedPoint(), HealingWoundState.CutOut);

      if (woundBeingCleaned == null)
         return;

      if (woundBeingCleaned != _nearestWound)
      {
         _nearestWound = woundBeingCleaned;
         _skinSplatMap = _animal.ShaderController.GetAccuracySplatMap();
         
         Vector3 position = _nearestWound.WoundObject.transform.position + _nearestWound.WoundObject.transform.forward;
         Vector3 direction = -_nearestWound.WoundObject.transform.forward;
         
         // Casts from one unit in front of the wound back along its normal against the animal
         // mask. The hit's texture coordinate becomes the sampling UV for coverage.
         Physics.Raycast(new Ray(position, direction), out RaycastHit hit, float.PositiveInfinity, _animalsMask, QueryTriggerInteraction.Ignore);
         _uvPos = hit.textureCoord;
      }
   }
   private void Shaving()
   {
      if (!InUsableMode)
         return;
      
      if (_animal == null)
         return;

      // All six checks must pass each frame; a miss only skips this frame's shaving and leaves
      // progress as it is.
      if (_player.FocusedInteractable() != _animal.Interaction)
         return;

      if (_player.FocusedObject().tag != "Animal")
         return;
      
      if (!IsInCuttingDistance())
         return;

      if (_nearestWound == null)
         return;

      // Only frames with positive vertical look input shave, so a session advances while that
      // input is held upward.
      if (_input.Look.y <= 0)
         return;

      _animal.ShaderController.CutOutOnPoint(_player.FocusedTexturePoint(), _strength, _size, false);

      float percent = 100 * CountShavedPercent();

      // Fallback when the compute-shader flag is off or nothing is read. For example, after 2 s of
      // shaving frames the progress is 60; at about 3.34 s it passes 100.
      if (!_gameplaySettings.DrawTextureComputerShaderWorks || percent == 0)
      {         
         _shaderDoesNotWorkTimer += Time.deltaTime;
         percent = _shaderDoesNotWorkTimer * 30;
      }

      _animal.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Fur).gameObject.transform.position = _furrEffectPoint.position;
      // Emits the whole-number rise in progress. For example, going from 40 to 46.5 emits 6
      // particles.
      _animal.AnimalVisualEffect.GetParticleEffect(AnimalVisualEffectsType.Fur).Emit((int)(percent - _lastPercent));

      _lastPercent = percent;
      
      if (percent >= 100)
      {
         _nearestWound.CutOutOnPoint();
         // After the wound is cut out, the bar is given -0.01 instead of a full value.
         percent = -1;
      }
      
      _animal.Interaction.TooltipsHandler.SetProgressBar(percent / 100);
   }

   private float CountShavedPercent()
   {
      // Copies the GPU splat map into a temporary CPU texture so pixels can be read. The copy is
      // destroyed before returning.
      RenderTexture.active = _skinSplatMap;
      Texture2D tmp = new Texture2D(_skinSplatMap.width, _skinSplatMap.height);
      tmp.ReadPixels(new Rect(0, 0, _skinSplatMap.width, _skinSplatMap.height), 0,0);
      tmp.Apply ();
      RenderTexture.active = null;
      float whiteColor = 0;
   
      // The loops visit i = -1 with j = -3 and 1, so two samples are taken. Their green values are
      // summed and scaled by 8/12. For example, two samples of 0.75 give 1.0, which Shaving turns
      // into 100 percent.
      for (int i = -1; i < 1; i += 2)
      {
         for (int j = -3; j < 3; j += 4)
         {
            whiteColor += tmp.GetPixelBilinear(_uvPos.x + i / _skinSplatMap.width, _uvPos.y + j / _skinSplatMap.height).g;
         }
      }

      Destroy(tmp);
      return whiteColor * 2 * 4 / 12;
   }

   #region UsableMode

   private bool AbleToEnterUsableMode()
   {
      if (_nearestWound == null)
         return false;

      if (_nearestWound.Position == null)
         return false;

      if (_lockRefreshingRazorModelPos)
         return false;
      
      // The focused point must lie within _distToEnterUsableMode (0.16 by default) of the wound.
      if (Vector3.Distance(_player.FocusedPoint(), _nearestWound.Position.position) > _distToEnterUsableMode)
         return false;

      Vector3 dir = _player.transform.position - _nearestWound.Position.position;
      // Starts 0.01 off the wound surface and casts toward the player for 3 units. Any animal
      // collider in the way means the wound faces away or is hidden, so entry is refused.
      Ray ray = new Ray(_nearestWound.Position.position + _nearestWound.Position.forward * 0.01f, dir);

      if(Physics.Raycast(ray, out RaycastHit _, 3, _layerMasks.AnimalsMask, QueryTriggerInteraction.Ignore))
         return false;

      return true;
   }

   public override void EnterUsableMode(Interactable other)
   {
      if (!AbleToEnterUsableMode())
         return;

      // Blocks entering while the model is still tweening back from a previous exit.
      if (DOTween.IsTweening(_razorModel))
         return;
      
      base.EnterUsableMode(other);
   }

   protected override void OnEnterUsableMode()
   {
      _signalBus.Fire(new PassTooltipTargetEvent{TargetByTransform = _nearestWound.WoundObject.transform});
      base.OnEnterUsableMode();
      TooltipsHandler.SetAdditionalInfoText("Shave around");
      TooltipsHandler.ShowAdditionalInfo();

      _shaderDoesNotWorkTimer = 0;
      
      _audioSource.Play();
      _lockRefreshingRazorModelPos = true;
      _razorModel.transform.parent = null;
      // Mouse movement is locked until the 0.1 s tween ends; the sequence callback unlocks it and
      // re-enables repositioning.
      _player.GetPlayerFocus().LockMovingMouseInUsableMode();
      
      Quaternion.LookRotation(-_nearestWound.Position.forward);

      _healingManager.SwitchToTempCamera();
      _healingManager.SetDefaultPosRot(_nearestWound.Position, _distToWound, 5f);
      Quaternion rotForTransform = Quaternion.LookRotation(-_nearestWound.Position.forward) * Quaternion.Euler(-20, 0, 0);
      
      // Target is the focused point, lifted off the skin along the wound normal by
      // _closestDistanceToTarget, plus a fixed offset turned by the player's rotation.
      Vector3 pos = _player.FocusedPoint() + _nearestWound.Position.forward * _closestDistanceToTarget + _player.transform.rotation * _offsetPosition;
      
      var seq = DOTween.Sequence();
      seq.Append(_razorModel.transform.DOLocalMove(pos, 0.1f));
      seq.Join(_razorModel.transform.DOScale(_animal.Interaction.ScaleOfInteractables, 0.1f));
      seq.Join(_razorModel.transform.DOLocalRotateQuaternion(rotForTransform, 0.1f));
      seq.AppendCallback(() =>
      {
         _player.GetPlayerFocus().UnlockMovingMouseInUsableMode();
         _lockRefreshingRazorModelPos = false;
      });
      
      // Switches the animal away from its mesh collider for the session; OnExitUsableMode switches
      // it back.
      _animal.Interaction.ChangeToMeshCollider(false);
      
      _signalBus.Fire(new BlockPlayerEvent(true, this, true));
      _signalBus.Fire(new SetPlayersFocusRange { Range = 0.8f });
   }

   protected override void OnExitUsableMode()
   {
      // Exit is ignored while a tween runs, and the base exit does not run then either, so usable
      // mode stays on until a later exit call.
      if (_lockRefreshingRazorModelPos)
         return;

      if (DOTween.IsTweening(_razorModel))
         return;
      
      _animal.AnimalVisualEffect.TurnOffEffect(AnimalVisualEffectsType.Fur);
      
      _animal.Interaction.ChangeToMeshCollider(true);
      base.OnExitUsableMode();
      TooltipsHandler.SetAdditionalInfoText("");
      TooltipsHandler.HideAdditionalInfo();
      _lockRefreshingRazorModelPos = true;
      _healingManager.SwitchToMainCamera();
      // Reparenting first lets the 0.45 s tween return the model to the local pose and scale
      // captured in Initialize.
      _razorModel.transform.parent = transform;
      
      var seq = DOTween.Sequence();
      seq.Append(_razorModel.transform.DOLocalMove(_startModelPos, 0.45f));
      seq.Join(_razorModel.transform.DOScale(1, 0.45f));
      seq.Join(_razorModel.transform.DOLocalRotateQuaternion(_startModelRoot, 0.45f));
      // The player unblock, focus range reset and detection reset wait until the model is home.
      // Audio, in contrast, stops at once.
      seq.AppendCallback(() =>
      {
         _lockRefreshingRazorModelPos = false;
         _signalBus.Fire(new BlockPlayerEvent(false, this, true));
         _signalBus.Fire(new SetPlayersFocusRange());
         _player.GetPlayerFocus().ResetDetectionSettings();
      });
      
      _audioSource.Stop();
   }
   #endregion

   #region Tooltips

   private void CheckForChangeTooltips()
   {
      if (InUsableMode)
         return;

      // Only runs while an animal is focused and outside usable mode.
      if (!(_player.FocusedInteractable() as AnimalInteraction))
         return;
      
      bool ableToEnterUsableMode = AbleToEnterUsableMode();

      if (_inCuttingDist != ableToEnterUsableMode)
      {
         _healingManager.SetFollowPointForArea(null);
         _inCuttingDist = ableToEnterUsableMode;
         
         if (_inCuttingDist)
         {
            WoundFocusedTooltip(_animal.Interaction);
         }
         else
         {
            WoundNoFocusedTooltip(_animal.Interaction);
         }
      }
   }

   private void WoundFocusedTooltip(Interactable interactable)
   {
      ItemTooltipHandler handler = interactable.TooltipsHandler;
      // Open wounds invite shaving, plastered ones forbid the action, and cut-out ones ask for a
      // plaster. No other state changes the tooltip here.
      if (_nearestWound.CurrentState == HealingWoundState.Wound)
      {
         _healingManager.SetFollowPointForArea(_nearestWound.WoundObject.transform);
         handler.ShowCursor(_razorCursor);
         handler.ShowInfo(TooltipType.Left, TranslationKeys.Hold);
         handler.ShowInfo(TooltipType.Warning, TranslationKeys.Shave, Color.green);
         interactable.OnEnterCrossInteraction();
      }
      else if (_nearestWound.CurrentState == HealingWoundState.Plastered)
      {
         InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;
         handler.ShowCursor(CursorType.NoInteraction);
         handler.ShowInfo(TooltipType.Warning, TranslationKeys.SthAlreadyApplied, Color.green,
            new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_Plaster_Bandaid)));
         interactable.OnEnterCrossInteraction();
      }
      else if (_nearestWound.CurrentState == HealingWoundState.CutOut)
      {
         handler.ShowCursor(CursorType.NoInteraction);
         handler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.yellow,
            new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_Plaster_Bandaid)));
         interactable.OnEnterCrossInteraction();
      }
   }

   private void WoundNoFocusedTooltip(Interactable interactable)
   {
      // A known wound that is no longer open gets the no-wound message; otherwise the player is
      // told to find a wound.
      if (_nearestWound != null && _nearestWound.CurrentState != HealingWoundState.Wound)
      {
         NoWound(interactable);
      }
      else
      {
         ItemTooltipHandler handler = interactable.TooltipsHandler;
         handler.ShowCursor(CursorType.NoInteraction);
         handler.ShowInfo(TooltipType.Warning, TranslationKeys.FindWound, Color.yellow);
         interactable.OnEnterNoInteraction();
      }
   }
   
   private void NoWound(Interactable interactable)
   {
      ItemTooltipHandler handler = interactable.TooltipsHandler;
      handler.ShowCursor(CursorType.NoInteraction);
      handler.ShowInfo(TooltipType.Warning, TranslationKeys.NoWoundToShave, Color.green);
      interactable.OnEnterNoInteraction();
   }

   public override void ShowInteractInfoWithOtherObject(Interactable interactable)
   {
      if (interactable == null)
         return;
      
      if (interactable.InteractableType == InteractableTypes.Animal)
      {
         ItemTooltipHandler tooltipHandler = interactable.TooltipsHandler;
         if (tooltipHandler == null)
            return;

         if (_nearestWound != null)
         {
            if (_nearestWound.WoundObject == null)
            {
               // A wound without its root object cannot be targeted, so this logs which case
               // applies and shows nothing.
               if (_animal == null)
                  Debug.LogError("Animal is null");
               else
                  Debug.LogError("Wound root object is null \nAnimal type: " + _animal.Type);
               return;
            }
            _signalBus.Fire(new PassTooltipTargetEvent{TargetByTransform = _nearestWound.WoundObject.transform});
         }
         else
         {
            tooltipHandler.UseMyTarget();
         }

         // Reset first so the flag cannot stay forbidden from an earlier animal or wound state.
         InteractionOfType(InteractableTypes.Animal).ActionForbidden = false;
         
         // The checks run in priority order: the surgery module comes first, then reachability,
         // then whether an open wound exists.
         if (!(interactable as AnimalInteraction).IsOnModule(ModuleFunctionType.Surgery))
         {
            InteractionOfType(InteractableTypes.Animal).ActionForbidden = true;
            tooltipHandler.ShowInfo(TooltipType.Warning, TranslationKeys.NeedSth, Color.red,
               new TranslationParameter(TranslationKeys.ItemKey, TranslationKeys.GetItemNameKeyFromID(ItemID.Medical_SurgeryTable)));
            tooltipHandler.ShowCursor(CursorType.NoInteraction);
            interactable.OnEnterNoInteraction();
         }
         else if (AbleToEnterUsableMode())
         {
            WoundFocusedTooltip(interactable);
         }
         else if (_nearestWound == null || _nearestWound.CurrentState != HealingWoundState.Wound)
         {
            NoWound(interactable);
         }
         else
         {
            WoundNoFocusedTooltip(interactable);
         }
      }
      else
      {
         base.ShowInteractInfoWithOtherObject(interactable);
      }
   }
   #endregion
}
