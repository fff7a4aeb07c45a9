/*
 * Holds the state of one adoption ad: the animal, its text and photo, and the timers and counters
 * for interest and for generated humans.
 */
using Maniac.AdoptionCenter;

public class AdWithAnimal
{
    public AdoptedAnimalInfo Animal;
    
    public string Description = "";
    
    public string AnimalsKey = "";
    
    public int Attractiveness;
    
    public PhotoInfo PhotoOfAnimal;
    
    public float GeneratingHumanTimer;

    public int Interest;

    public float InterestTimer;
    
    public bool BlockAnswerToAd;

    public int IntrestedHumansWithAnimal;
}
