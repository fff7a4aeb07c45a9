/*
 * Runs the startup screen. Scene index 1 loads additively in the background with activation held
 * back, while the video is prepared, then played with the animator enabled. DoneShowing and
 * DoneHiding are public callbacks that drive the rest. Once showing is done and the load reaches
 * 0.9, activation is allowed; after loading completes, the Hide animation plays, and DoneHiding
 * unloads scene 0 and deactivates this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class Intro : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    [SerializeField] private Image _loadingBar;
    [SerializeField] private VideoPlayer _video;
    [SerializeField] private Image _firstFrame;
    private bool _doneAnimating = false;
    private bool _doneLoading = false;
    private AsyncOperation _asyncLoad;

    private void Start()
    {
       Application.backgroundLoadingPriority = ThreadPriority.Low;

        _asyncLoad = SceneManager.LoadSceneAsync(1, LoadSceneMode.Additive);
        _asyncLoad.allowSceneActivation = false;
        _asyncLoad.completed += LoadingCompleted;

        _video.Prepare();
        _video.prepareCompleted += DisappearBackground;
    }

    void Update()
    {
        CheckProgress();
    }

    public void DoneShowing()
    {
        _doneAnimating = true;
    }

    public void DoneHiding()
    {       
        SceneManager.UnloadSceneAsync(0);
        gameObject.SetActive(false);
    }

    private void DisappearBackground(VideoPlayer vp)
    {
        vp.Play();
        _firstFrame.enabled = false;
        _animator.enabled = true;
    }

    private void LoadingCompleted(AsyncOperation obj)
    {
        _doneLoading = true;
    }

    private void CheckProgress()
    {
        // With allowSceneActivation false, Unity stops progress at 0.9, so that value means the
        // scene is loaded and waiting to be activated.
        if(_asyncLoad.progress >= 0.9f && _doneAnimating)
        {
            _asyncLoad.allowSceneActivation = true;
        }

        if(_doneAnimating && _doneLoading)
        {
            _animator.Play("Hide");
            // Disabling the component stops Update, so Hide is only started once.
            enabled = false;
        }
    }
}
