/// <summary>
/// Wraps one AnimalToTakeInfo value in a public field.
/// </summary>
public class PassAnimalToTakeInEvent
{
   public AnimalToTakeInfo AnimalToTake;
}
