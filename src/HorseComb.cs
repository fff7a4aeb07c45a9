/*
 * Combs a horse's mane and tail. When usable mode starts on an animal with a horse appearance, a
 * comb capsule collider is enabled and registered with both parts. While the player keeps focus on
 * that animal, each pass checks whether the comb's position lies inside the mane or tail renderer
 * bounds, and passes the negated cleaning strength to that part's hygiene controller. Each hit
 * also points the tooltip at the combed part and updates the progress bar. On exit, the collider
 * is removed before the base exit logic runs.
 */
using UnityEngine;

public class HorseComb : BrushingTool
{
    /// <summary>
    /// This value is passed negated to UpdateHygienePerFrame, once per pass for each part the comb
    /// is inside.
    /// </summary>
    [SerializeField]
    private float _cleaningStrength = 10f;

    [SerializeField]
    private CapsuleCollider _comb;

    protected override void Initialize()
    {
        _comb.enabled = false;
        base.Initialize();
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();

        if (_combingAnimal.HorseAppearance == null)
            return;

        // Unlike the brush, the collider is enabled only when the animal has a horse appearance.
        _comb.enabled = true;

        _combingAnimal.HorseAppearance.Mane.ToggleBrushCollider(true);
        _combingAnimal.HorseAppearance.Tail.ToggleBrushCollider(true);

        _combingAnimal.HorseAppearance.Mane.AddCollider(_comb);
        _combingAnimal.HorseAppearance.Tail.AddCollider(_comb);
    }

    protected override void OnExitUsableMode()
    {
        if (_combingAnimal.HorseAppearance != null)
        {
            _combingAnimal.HorseAppearance.Mane.ToggleBrushCollider(false);
            _combingAnimal.HorseAppearance.Tail.ToggleBrushCollider(false);

            _combingAnimal.HorseAppearance.Mane.RemoveCollider(_comb);
            _combingAnimal.HorseAppearance.Tail.RemoveCollider(_comb);

            _comb.enabled = false;
        }

        base.OnExitUsableMode();
    }

    protected override void CheckInteractionWithAnimal(ref Interaction interaction, AnimalInfo animal)
    {
        if (animal.Type != AnimalType.Horse)
        {
            interaction.ActionForbidden = true;
            interaction.SetInfo(TranslationKeys.Empty, TranslationKeys.NotForPuppiesAndKittens, Color.red);
            return;
        }

        interaction.ActionForbidden = false;
        interaction.SetInfo(TranslationKeys.Hold, TranslationKeys.Empty, default);
    }

    protected override void BrushingBenefits()
    {
        if (_player.FocusedInteractable() == null)
            return;

        if ((_player.FocusedInteractable() as AnimalInteraction) != _combingAnimal.Interaction)
            return;

        if (_combingAnimal.Type != AnimalType.Horse)
            return;

        // Looking up (positive y) sets 0.125 as the first distance, and anything else sets 0.01;
        // the second argument is 0.3 in both cases.
        _move.SetDist(_inputController.LookWithSensivitySetting().y > 0 ? 0.125f : 0.01f, 0.3f);

        if (DetectMane(_combingAnimal))
        {
            _combingAnimal.HorseAppearance.ManeHygieneController.UpdateHygienePerFrame(-_cleaningStrength);

            _signalBus.Fire(new PassTooltipTargetEvent()
            {
                Target = _combingAnimal.HorseAppearance.Mane.Renderer
            });

            _signalBus.Fire(new PassTooltipProgressBarEvent()
            {
                Progress = _combingAnimal.InternalState.Hygiene
            });
        }
        // This is not an else: when the comb is inside both bounds in the same pass, the mane and
        // tail are both processed, and the tooltip ends on the tail.
        if (DetectTail(_combingAnimal))
        {
            _combingAnimal.HorseAppearance.TailHygieneController.UpdateHygienePerFrame(-_cleaningStrength);

            _signalBus.Fire(new PassTooltipTargetEvent()
            {
                Target = _combingAnimal.HorseAppearance.Tail.Renderer
            });

            _signalBus.Fire(new PassTooltipProgressBarEvent()
            {
                Progress = _combingAnimal.InternalState.Hygiene
            });
        }
    }

    private bool DetectMane(AnimalInfo animal)
    {
        if (animal == null)
            return false;

        // Renderer bounds are a world-space axis-aligned box, so this tests the comb's pivot
        // against that box, not against the mesh surface.
        bool detect = animal.HorseAppearance.Mane.Renderer.bounds.Contains(transform.position);
        return detect;
    }

    private bool DetectTail(AnimalInfo animal)
    {
        if (animal == null)
            return false;

        bool detect = animal.HorseAppearance.Tail.Renderer.bounds.Contains(transform.position);
        return detect;
    }
}
