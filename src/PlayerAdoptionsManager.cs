using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// It's an Event system that deal with any adoption stuffs.
/// </summary>
public class PlayerAdoptionsManager : MonoBehaviour
{
    public List<AnimalInfo> AdoptedAnimals { get; private set; } = new List<AnimalInfo>();

    private int _maxNumberOfAdoptedAnimals = 1;

    /// <summary>
    /// Invoked when animal is adopted
    /// </summary>
    public UnityEvent<AnimalInfo> OnAdoption = new UnityEvent<AnimalInfo>();

    /// <summary>
    /// Invoked when animal adoption is revoked (Unadopt).
    /// </summary>
    public UnityEvent<AnimalInfo> OnAdoptionRevoked = new UnityEvent<AnimalInfo>();

    /// <summary>
    /// Invoked anytime when Animal adopt or unadopted.
    /// </summary>
    public UnityEvent OnAnyAdoptionChange = new UnityEvent();

    public bool CanAdoptAnotherAnimal()
    {
        // With the default limit of 1, a second adoption is refused until the first is revoked.
        if (AdoptedAnimals.Count < _maxNumberOfAdoptedAnimals)
            return true;
        return false;
    }

    /// <summary>
    /// Determine, is an animal adopted?
    /// </summary>
    public bool IsAnimalPlayerAdopted(AnimalInfo animal)
    {
        if (animal == null) return false;
        foreach (var o in AdoptedAnimals)
        {
            if (o == animal)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Adopt animal.
    /// Invokes OnAdoption and OnAnyAdoptionChange as well.
    /// </summary>
    public void AdoptAnimal(AnimalInfo animal)
    {
        // Adopting past the limit or adopting twice does nothing and raises no events.
        if (!CanAdoptAnotherAnimal()) return;
        if (AdoptedAnimals.Contains(animal)) return;

        // Adoption info is created on first adoption and then reused.
        if (animal.PlayerOwnAdoptionInfo == null)
            animal.PlayerOwnAdoptionInfo = new PlayerAdoptionInfo();
        
        animal.PlayerOwnAdoptionInfo.IsAdopted = true;
        animal.PlayerOwnAdoptionInfo.AdoptionTime = System.DateTime.Now;
        AdoptedAnimals.Add(animal);
        
        OnAdoption?.Invoke(animal);
        OnAnyAdoptionChange?.Invoke();
    }
    
    /// <summary>
    /// Unadopt animal.
    /// Invokes OnAdoptionRevoked and OnAnyAdoptionChange as well.
    /// </summary>
    public void UnadoptAnimal(AnimalInfo animal)
    {
        // Events are raised even if the animal was not in the list.
        AdoptedAnimals.Remove(animal);
        // A null animal would throw here.
        if (animal.PlayerOwnAdoptionInfo != null)
            animal.PlayerOwnAdoptionInfo.IsAdopted = false;
        
        OnAdoptionRevoked?.Invoke(animal);
        OnAnyAdoptionChange?.Invoke();
    }
    
    /// <summary>
    /// Add adopted animal which was loaded from save file.
    /// </summary>
    public void AddLoadedAdoptedAnimal(AnimalInfo animal)
    {
        // Loaded animals skip the limit check and OnAdoption, so only OnAnyAdoptionChange fires.
        if (animal == null) return;
        if (AdoptedAnimals.Contains(animal)) return;
        AdoptedAnimals.Add(animal);
        OnAnyAdoptionChange?.Invoke();
    }
}
