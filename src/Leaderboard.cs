/*
 * Lists one shelter's leaderboard as panels spawned under a layout. The shelter comes from the
 * parent ComputerManager's location, or is Main when there is none. The list is fetched from
 * LeaderboardManager on enable and again on every RefreshLeaderBoardEvent, whose own payload is
 * not used. Each refresh destroys all old panels before spawning new ones.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class Leaderboard : MonoBehaviour
{
    [SerializeField] private Transform _layout = null;
    [SerializeField] private LeaderboardPanel _panelPref = null;
    [Inject] private readonly DiContainer _diContainer = null;
    [Inject] private readonly SignalBus _signalBus = null;
    [Inject] private readonly LeaderboardManager _leaderboardManager = null;

    private ComputerManager _computerManager = null;
    private List<LeaderboardPanel> _spawnedPanels = new List<LeaderboardPanel>();

    private void Awake()
    {
        _computerManager = GetComponentInParent<ComputerManager>();
    }

    private void OnEnable()
    {
        ShelterName shelterName = _computerManager ? _computerManager.GetItemInfo().LocationChecker.ShelterName : ShelterName.Main;
        _signalBus.Subscribe<RefreshLeaderBoardEvent>(RefreshPanels);
        RefreshPanels(_leaderboardManager.WholeList(shelterName));
    }

    private void OnDisable()
    {
        _signalBus.Unsubscribe<RefreshLeaderBoardEvent>(RefreshPanels);
    }

    private void RefreshPanels(RefreshLeaderBoardEvent myEvent)
    {
        RefreshPanels(_leaderboardManager.WholeList(_computerManager ? _computerManager.GetItemInfo().LocationChecker.ShelterName : ShelterName.Main));
    }

    public void RefreshPanels(List<LeaderboardShelterInfo> infos)
    {
        // WholeList returns null until the player's shelter has an entry; the current panels are
        // kept in that case.
        if (infos == null)
            return;

        CleanupList();
        GeneratePanels(infos);
    }

    private void CleanupList()
    {
        for (int i = _spawnedPanels.Count - 1; i >= 0; i--)
        {
            Destroy(_spawnedPanels[i].gameObject);
            _spawnedPanels.RemoveAt(i);
        }
    }

    private void GeneratePanels(List<LeaderboardShelterInfo> infos)
    {
        foreach (LeaderboardShelterInfo info in infos)
        {
            // The list arrives sorted by points, so an entry's index is its place; IndexOf returns
            // the first match for each entry.
            CreatePanel(info, infos.IndexOf(info));
        }
    }

    private void CreatePanel(LeaderboardShelterInfo info, int index)
    {
        LeaderboardPanel panel = _diContainer.InstantiatePrefabForComponent<LeaderboardPanel>(_panelPref, _layout);
        panel.Initialize(info, index);
        _spawnedPanels.Add(panel);
    }
}
