/// <summary>
/// Six trait match states; Neutral is 0, VeryIncorrect is 5.
/// </summary>
public enum TraitMatchState
{
    Neutral,
    NotMentioned,
    VeryCorrect,
    Correct,
    Incorrect,
    VeryIncorrect
}
