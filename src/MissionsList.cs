/*
 * Builds the ordered mission sequences for a cat start and for a dog start. Every entry is created
 * through the Zenject container, so its own injected dependencies are filled in. Each list holds
 * fourteen missions.
 */
using System.Collections.Generic;
using Zenject;

public class MissionsList
{
    public List<IMission> DogMissions = new List<IMission>();
    public List<IMission> CatMissions = new List<IMission>();

    /// <summary>
    /// Each Instantiate call makes a new object, so the cat and dog lists never share a mission
    /// instance, even where they use the same type.
    /// </summary>
    [Inject]
    public MissionsList(DiContainer diContainer)
    {
        // Insertion order is list order. Only the tutorial, Mission3, Mission4 and Mission7 types
        // differ between the two lists. Every other slot holds the same type in the same position,
        // including Mission10Bandage placed before Mission9Disease.
        CatMissions.Add(diContainer.Instantiate<TutorialMissionCat>());
        CatMissions.Add(diContainer.Instantiate<Mission2Adopt5Animals>());
        CatMissions.Add(diContainer.Instantiate<Mission3Cat>());
        CatMissions.Add(diContainer.Instantiate<Mission4Cat>());
        CatMissions.Add(diContainer.Instantiate<Mission6ExpandArea>());
        CatMissions.Add(diContainer.Instantiate<Mission7Cat>());
        CatMissions.Add(diContainer.Instantiate<Mission10Bandage>());
        CatMissions.Add(diContainer.Instantiate<Mission9Disease>());
        CatMissions.Add(diContainer.Instantiate<Mission11Reputation>());
        CatMissions.Add(diContainer.Instantiate<Mission12BuildAll>());
        CatMissions.Add(diContainer.Instantiate<Mission13Reputation>());
        CatMissions.Add(diContainer.Instantiate<Mission14BuildAll>());
        CatMissions.Add(diContainer.Instantiate<Mission15Reputation>());
        CatMissions.Add(diContainer.Instantiate<Mission16BuildAll>());

        DogMissions.Add(diContainer.Instantiate<TutorialMissionDog>());
        DogMissions.Add(diContainer.Instantiate<Mission2Adopt5Animals>());
        DogMissions.Add(diContainer.Instantiate<Mission3Dog>());
        DogMissions.Add(diContainer.Instantiate<Mission4Dog>());
        DogMissions.Add(diContainer.Instantiate<Mission6ExpandArea>());
        DogMissions.Add(diContainer.Instantiate<Mission7Dog>());
        DogMissions.Add(diContainer.Instantiate<Mission10Bandage>());
        DogMissions.Add(diContainer.Instantiate<Mission9Disease>());
        DogMissions.Add(diContainer.Instantiate<Mission11Reputation>());
        DogMissions.Add(diContainer.Instantiate<Mission12BuildAll>());
        DogMissions.Add(diContainer.Instantiate<Mission13Reputation>());
        DogMissions.Add(diContainer.Instantiate<Mission14BuildAll>());
        DogMissions.Add(diContainer.Instantiate<Mission15Reputation>());
        DogMissions.Add(diContainer.Instantiate<Mission16BuildAll>());
    }
}
