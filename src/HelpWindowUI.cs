/*
 * A help window shown over the pause menu that blocks leaving the pause menu while it is enabled
 * and closes through a Hide animation when the exit key is pressed. Its buttons open the logs
 * folder and external contact links, start a bug report, and reset the player's position.
 */
using Signals;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using Zenject;

public class HelpWindowUI : MonoBehaviour
{
    [Inject]
    private SignalBus _signalBus;
    [Inject]
    private readonly InputData _inputData;

    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private Transform _rootPauseObj;

    private void OnEnable()
    {
        // Paired with the release in OnDisable, so the block lasts exactly as long as the window
        // is active.
        _signalBus.Fire(new BlockExitPauseMenuEvent() { Toggle = true });
    }
    private void OnDisable()
    {
        _signalBus.Fire(new BlockExitPauseMenuEvent() { Toggle = false });
    }

    private void Update()
    {
        InputListener();
    }
    public void StartClosing()
    {
        // Only triggers the animation; Close is what actually deactivates the window.
        _animator.SetTrigger("Hide");
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }

    void InputListener()
    {
        if (!_inputData.ExitUIPressed) return;

        StartClosing();
    }
    public void Logs()
    {
        // Opens the persistent data folder as a file URL.
        Application.OpenURL("file://" + Application.persistentDataPath);
    }

    public void BugReport()
    {
        // The pause root is hidden by scaling it to zero instead of deactivating it; ResetScale
        // restores it ten frames after the bug report event fires.
        _rootPauseObj.localScale = Vector3.zero;
        Invoke(nameof(OpenBugReport), 0);
    }
    private void OpenBugReport()
    {
        _signalBus.Fire(new OpenBugReportEvent());
        StartCoroutine(ResetScale(10));
    }
    public void ResetPosition()
    {
        // TryFire does not throw if the reset signal is not declared.
        _signalBus.TryFire(new ResetPlayerEvent());
    }

    public void Discord()
    {
        Application.OpenURL(DiscordLink);
    }
    private const string DiscordLink = "https://discord.gg/placeholder";

    public void Email()
    {
        Application.OpenURL(MailLink);
    }
    private const string MailLink = "mailto:hello@studio.example";

    IEnumerator ResetScale(int frameCount)
    {
        while (frameCount > 0)
        {
            frameCount--;
            yield return null;
        }
        _rootPauseObj.localScale = Vector3.one;
    }
}
