/*
 * A ScriptableObject installer asset that binds its two inspector-filled databases into the
 * Zenject container as single shared instances. NonLazy resolves them when the container is built,
 * so every consumer receives these same objects.
 */
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "AnimalDatabase", menuName = "Installers/AnimalDatabase")]
public class AnimalDatabase : ScriptableObjectInstaller<AnimalDatabase>
{
    public AnimalCravingsDatabase AnimalCravingsDatabase;
    public AnimalImpatienceThresholdDatabase AnimalImpatienceThresholdDatabase;

    public override void InstallBindings()
    {
        Container.Bind<AnimalCravingsDatabase>().FromInstance(AnimalCravingsDatabase).AsSingle().NonLazy();
        Container.Bind<AnimalImpatienceThresholdDatabase>().FromInstance(AnimalImpatienceThresholdDatabase).AsSingle().NonLazy();
    }
}
