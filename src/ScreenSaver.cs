/*
 * Shows a bouncing-logo screen saver once the computer has gone unused for _maxTime seconds, and
 * hides it as soon as the computer is in use. Each frame, use resets the timer and idle time
 * advances it. The picture moves diagonally and reverses at fixed local bounds.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ScreenSaver : MonoBehaviour
{
    [SerializeField] GameObject _screenSaver;
    [SerializeField] float _maxTime = 20f;
    [SerializeField] RectTransform _movingPicture;
    [SerializeField] ComputerManager _computerManager;

    float _timer;
    /// <summary>
    /// Direction signs, each either 1 or -1.
    /// </summary>
    int _x = 1, _y = 1;

    private void Update()
    {
        CheckInput();
        Timer();
        MoveLogo();
        CheckHits();
    }

    private void CheckHits()
    { 
        if (!_screenSaver.activeSelf)
            return;

        // Bounds are ±223 in x and ±190 in y; direction flips only once a bound is crossed, so the
        // picture can overshoot by one frame's step.
        if (_movingPicture.localPosition.y >= 190f)
             _y = -1;

        if (_movingPicture.localPosition.y <= -190f)
              _y = 1;

        if (_movingPicture.localPosition.x >= 223f)
             _x = -1;

        if (_movingPicture.localPosition.x <= -223f)
              _x = 1;
    }

    private void MoveLogo()
    {
        if (!_screenSaver.activeSelf)
            return;

        _movingPicture.Translate(new Vector2(_x, _y) * Time.deltaTime / 10f, Space.Self);

        Vector3 position = _movingPicture.localPosition;
        // z is forced back to 0 so the picture stays in the canvas plane.
        position.z = 0f;
        _movingPicture.localPosition = position;
    }

    private void CheckInput()
    {
        if (_computerManager.IsInUse() == false)
            return;

        _timer = 0f;

        if (!_screenSaver.activeSelf)
            return;

        _screenSaver.SetActive(false);
    }

    private void Timer()
    {
        // Once reached, the timer stops advancing until use resets it.
        if(_timer >= _maxTime)
        {
            if(!_screenSaver.activeSelf)
                _screenSaver.SetActive(true);
            return;
        }

        _timer += Time.deltaTime;
    }
}
