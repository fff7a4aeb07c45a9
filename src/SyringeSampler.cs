/*
 * A GivableToAnimal item that takes a sample through an animation. At the end of the animation it
 * drops and hides itself, schedules its destruction, and fires a probe event for the animal. Its
 * wrong-animal warning asks for a bigger or smaller syringe.
 */
using UnityEngine;

public class SyringeSampler : GivableToAnimal, IAnimatable
{
    protected override void Initialize()
    {
        if (_animalActionObj != null)
            _action = _animalActionObj.GetComponent<IUsableByAnimal>();

        _itemInfo = GetComponent<ItemInfo>();

        base.Initialize();
    }

    public override void OnEndAnimation()
    {
        // The order here matters: the item is dropped and hidden, destroyed after 4 seconds, the
        // sample events fire, and the base handling runs last.
        _player.TryToDropObject(null, true, true, true);
        gameObject.SetActive(false);
        Destroy(gameObject, 4);
        FinishedSequence();
        base.OnEndAnimation();
    }

    public void FinishedSequence()
    {
        _signalBus.Fire(new ForceToDropObjectEvent());

        // The probe event fires only when an animal is set; the drop event always fires.
        if (_animal != null)
            _signalBus.Fire(new GetProbeEvent() { Animal = _animal });
    }

    protected override void NotForThisAnimalTooltip(Interaction interaction, AnimalType animalType)
    {
        base.NotForThisAnimalTooltip(interaction, animalType);
        // Runs after the base call so this key replaces any warning set there: horses need a
        // bigger syringe, every other type a smaller one.
        interaction.Warning = animalType == AnimalType.Horse ? TranslationKeys.NeedBiggerSyringe : TranslationKeys.NeedSmallerSyringe;
    }
}
