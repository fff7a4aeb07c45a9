/*
 * Shows one leaderboard row: place, name, formatted points and icon, highlighted for the player's
 * own shelter. The place is set once in Initialize. The other fields follow the entry's
 * OnParameterChange event until the panel is destroyed.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanel : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _points;
    [SerializeField] private TextMeshProUGUI _name;
    [SerializeField] private TextMeshProUGUI _place;
    [SerializeField] private Image _icon;
    [SerializeField] private GameObject _highlight;

    private bool _initialized;
    private LeaderboardShelterInfo _info = new LeaderboardShelterInfo();

    public void Initialize(LeaderboardShelterInfo info, int place)
    {
        // Only the first Initialize counts, so the event is subscribed just once.
        if (_initialized)
            return;
        _initialized = true;
        _place.text = (place + 1).ToString();
        _info = info;
        info.OnParameterChange += ActualizeInfo;
        ActualizeInfo();
    }

    private void ActualizeInfo()
    {
        ActualizeInfo(_info);
    }

    private void ActualizeInfo(LeaderboardShelterInfo info)
    {
        _points.text = StringFormatter.ToThousands(info.Points);
        _name.text = info.Name;
        // The highlight is reset on each refresh and turned back on only for the player's shelter.
        _highlight.SetActive(false);
        _icon.sprite = info.Icon;
        if (info.MyShelter)
            AssignAsMine();
    }

    public void AssignAsMine()
    {
        _highlight.SetActive(true);
    }

    private void OnDestroy()
    {
        if (_info == null)
            return;
        _info.OnParameterChange -= ActualizeInfo;
    }
}
