/*
 * Lets the player brush a horse's coat. While in usable mode it enables a comb capsule collider
 * and registers it with the mane and tail, reports hygiene to the tooltip progress bar each frame,
 * and cleans the coat shader at the focused world point and texture point. The entry and exit
 * hooks mirror each other: the collider is enabled and registered after the base entry logic and
 * undone before the base exit logic. Only horses pass the interaction check, and horses whose wash
 * component disallows brushing are refused.
 */
using UnityEngine;

public class HorseBrush : BrushingTool
{
    [Header("Horse Brush")]
    [Space(10)]
    [SerializeField, Range(0, 1)]
    private float _worldBrushSize = 0.3f;

    [SerializeField, Range(0, 1)]
    private float _wordlBrushStr = 1f;

    [SerializeField, Range(0, 1)]
    private float _textureBrushSize = 0.05f;

    [SerializeField, Range(0, 1)]
    private float _textureBrushStr = 1f;
    
    [SerializeField]
    private CapsuleCollider _comb;

    protected override void Initialize()
    {
        // The comb collider stays off until usable mode starts, so it cannot touch the mane or
        // tail while the brush is idle.
        _comb.enabled = false;
        base.Initialize();
    }

    protected override void Update()
    {
        base.Update();

        if (!InUsableMode)
            return;

        _signalBus.Fire(new PassTooltipProgressBarEvent()
        {
            Progress = _combingAnimal.InternalState.Hygiene
        });
    }

    protected override void OnEnterUsableMode()
    {
        base.OnEnterUsableMode();

        // This runs before the appearance check, so the collider is on even for an animal without
        // a horse appearance.
        _comb.enabled = true;

        if (_combingAnimal.HorseAppearance == null)
            return;

        _combingAnimal.HorseAppearance.Mane.ToggleBrushCollider(true);
        _combingAnimal.HorseAppearance.Tail.ToggleBrushCollider(true);

        _combingAnimal.HorseAppearance.Mane.AddCollider(_comb);
        _combingAnimal.HorseAppearance.Tail.AddCollider(_comb);
    }

    protected override void OnExitUsableMode()
    {
        // The steps are undone in reverse order of OnEnterUsableMode, and the base call comes
        // last.
        _comb.enabled = false;

        if (_combingAnimal.HorseAppearance == null)
            return;

        _combingAnimal.HorseAppearance.Mane.ToggleBrushCollider(false);
        _combingAnimal.HorseAppearance.Tail.ToggleBrushCollider(false);

        _combingAnimal.HorseAppearance.Mane.RemoveCollider(_comb);
        _combingAnimal.HorseAppearance.Tail.RemoveCollider(_comb);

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

        // An animal without a wash component skips this check and can be brushed.
        if (animal.WashAnimal != null && !animal.WashAnimal.AllowToBrush())
        {
            interaction.ActionForbidden = true;
            interaction.SetInfo(TranslationKeys.Empty, TranslationKeys.TooDirty, Color.red);
            return;
        }

        interaction.ActionForbidden = false;
        interaction.SetInfo(TranslationKeys.Hold, TranslationKeys.Empty, default);
    }

    protected override void BrushingBenefits()
    {
        if (_player.FocusedInteractable() == null)
            return;

        // Cleaning happens only while the player is still aimed at the animal being brushed, not
        // at any other interactable.
        if ((_player.FocusedInteractable() as AnimalInteraction) != _combingAnimal.Interaction)
            return;

        if (_combingAnimal.Type == AnimalType.Horse)
        {
            _combingAnimal.ShaderController.CleanOnPoint(_player.FocusedPoint(),
                                                         _wordlBrushStr,
                                                         _worldBrushSize,
                                                         true);

            _combingAnimal.ShaderController.CleanOnPoint(_player.FocusedTexturePoint(),
                                                         _textureBrushStr,
                                                         _textureBrushSize,
                                                         true);

            // Above 90 hygiene, for example at 91, MakeCleanInPercent(0.3f) is also called on
            // every pass; at exactly 90 it is not called.
            if (_combingAnimal.InternalState.Hygiene > 90)
                _combingAnimal.ShaderController.MakeCleanInPercent(0.3f);
        }
    }
}
