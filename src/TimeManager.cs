/*
 * Accumulates elapsed seconds while started and pushes each new total to an attached display every
 * frame. The component stays disabled until StartTimer, so Update does not run before then.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    public static TimeManager instance;
    private UITimeDisplay _timeDisplay;
    private float _elapsedSeconds;
    private bool _started;

    public bool IsStarted => _started;

    public void SetTimeDisplay(UITimeDisplay timeDisplay)
    {
        if (_timeDisplay != timeDisplay)
        {
            _timeDisplay = timeDisplay;
            // Only a different display is reset, so passing the current one again keeps the time
            // it shows.
            timeDisplay.Reset();
        }
    }

    public void Reset()
    {
        _elapsedSeconds = 0;
        _started = false;
        enabled = false;
        if (_timeDisplay != null) _timeDisplay.Reset();
    }

    public void StartTimer()
    {
        _started = true;
        enabled = true;
    }

    public void StopTimer()
    {
        _started = false;
        enabled = false;
    }
    public float GetElapsedTimeInSeconds()
    {
        return _elapsedSeconds;
    }

    private void Awake()
    {
        instance = this;
        enabled = false;
    }
    void Update()
    {
        if (_started)
        {
            _elapsedSeconds += Time.deltaTime;
            // A display must be set through SetTimeDisplay before StartTimer, because it is used
            // directly here.
            _timeDisplay.SetTime(_elapsedSeconds);
        }
    }
}
