/*
 * An editor context-menu helper that fills the inspector array with 10 random Dog perks from the
 * injected perk database.
 */
using UnityEngine;
using Zenject;

public class TestingTraits : MonoBehaviour
{
    [SerializeField]
    private AnimalPerk[] _perks;

    [Inject] private readonly AnimalPerksDataBase _database;

    [ContextMenu("Randomize")]
    private void Randomize()
    {
        _perks = new AnimalPerk[10];
        _perks = _database.GetRandomTraits(10, AnimalType.Dog);

    }
}
