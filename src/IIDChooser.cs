/// <summary>
/// Chooses one ID out of 0..MaxID and reports each change.
/// </summary>
public interface IIDChooser
{
    int ID { get; set; }
    int MaxID { get; set; }

    event IntEvent OnValueChanged;

    void SetValue(int value);
}
