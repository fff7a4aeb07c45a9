/*
 * Raises the hygiene of puppies and kittens while the tool is in use, and swaps between a laying
 * model and an in-use model. Entering usable mode records whether hygiene started below 80. On
 * exit, a cleaned event fires only if that flag is set, hygiene is above 95 and the animal is a
 * puppy or kitten; then the interaction stops and the laying model returns.
 */
using UnityEngine;

public class PuppiesTissue : BrushingTool
{
   [SerializeField] private GameObject _tissueWhileCleaning;
   [SerializeField] private GameObject _layingTissue;
   [SerializeField] private float _cleaningStrength = 0.002f;

   /// <summary>
   /// Requires a real improvement for the reward: starting at 70 and ending at 96 fires the event,
   /// while starting at 85 never does.
   /// </summary>
   private bool _wasEnoughDirtyToGetStat = false;

   protected override void Initialize()
   {
      ChangeMesh(true);
      base.Initialize();
   }

   protected override void BrushingBenefits()
   {
      if (_combingAnimal.Type == AnimalType.Puppy || _combingAnimal.Type == AnimalType.Kitten)
      {
         // The per-frame amount is the base strength scaled by the tool's brushing multiplier.
         // Other animal types get no hygiene change even while brushing.
         _combingAnimal.InternalState.ModifyStatusPerFrame(BrushingStrengthMultiplier() * _cleaningStrength, AnimalNeedType.Hygiene, true);
         // Hygiene is on a 0–100 scale, so 60 shows as a 0.6 bar.
         TooltipsHandler.SetProgressBar(_combingAnimal.InternalState.Hygiene / 100f, true, true);
      }
   }

   protected override void OnEnterUsableMode()
   {
      base.OnEnterUsableMode();
      ChangeMesh(false);
      _wasEnoughDirtyToGetStat = _combingAnimal.InternalState.Hygiene < 80;
   }
   protected override void OnExitUsableMode()
   {
      if (_combingAnimal.InternalState.Hygiene > 95 && _wasEnoughDirtyToGetStat
          && (_combingAnimal.Type == AnimalType.Puppy || _combingAnimal.Type == AnimalType.Kitten))
         _signalBus.Fire(new PassActionEvent { Action = PlayerAction.CleanedPuppyKitten });
      
      base.OnExitUsableMode();
      _signalBus.Fire(new StopAnimalInteractionEvent { AnimalInfo = _combingAnimal });
      ChangeMesh(true);
   }

   private void ChangeMesh(bool laying)
   {
      _tissueWhileCleaning.SetActive(!laying);
      _layingTissue.SetActive(laying);
   }

   protected override void CheckInteractionWithAnimal(ref Interaction interaction, AnimalInfo animal)
   {
      if (animal.Type == AnimalType.Puppy || animal.Type == AnimalType.Kitten)
      {
         interaction.ActionForbidden = false;
         interaction.SetInfo(TranslationKeys.Hold);
      }
      else
      {
         interaction.ActionForbidden = true;
         interaction.SetInfo("", TranslationKeys.PuppiesAndKittensPurpose, Color.red);
      }
   }
}
