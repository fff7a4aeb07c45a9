/*
 * Logs that a spoonful of syrup was applied, adding the animal's type and name to the message when
 * an animal is given.
 */
using UnityEngine;
using Zenject;

public class SyropeAplication : MonoBehaviour, IApplicable
{
    [Inject]
    private readonly Logger _logger;

    public void AfterApplication(AnimalInfo animal)
    {
        string logDescription = "A spoonful of syrup was applied";
        if (animal != null)
            logDescription += $" to {animal.Type} named \"{animal.Name}\"";
        _logger.Log(LogType.Log, "Syrope Aplication",
            this, logDescription, "", "AfterApplication"); // PassLogger
    }
}
