/// <summary>
/// Something build mode highlights under the cursor and clicks.
/// </summary>
public interface IBuildModeSelectable
{
    bool NotHiglightable { get; set; }
    bool IsHighlighted { get; }

    void Highlight();
    void Unhighlight();
    void Click();
    bool AbleToHighlight();
}
