/*
 * Measures the average frame rate. Start waits 30 seconds before recording, Update adds each
 * frame's rounded FPS for 120 seconds, and StopRecording then logs the mean.
 */
using UnityEngine;
using Zenject;

public class AvgFPSCounter : MonoBehaviour
{
	[Inject] private readonly Logger _logger;
	private int _recordingSeconds = 120;
	private int _delay = 30;

	private int _fpsRecords = 0;
	private int _records = 0;
	private bool _recording = false;

	private void Start()
	{
		Invoke("StartRecording", _delay);
	}

	private void Update()
	{
		if (_recording == true)
		{ ReadRecord(); }
	}

	private void ReadRecord()
	{
		// A zero delta time would divide by zero, so that frame is skipped and not counted.
		if (Time.deltaTime == 0) { return; }
		_fpsRecords += Mathf.RoundToInt(1f / Time.deltaTime);
		_records++;
	}

	private int FPSAvg()
	{
		// For example, samples of 60, 58 and 61 sum to 179 over 3 records, and 59.67 rounds to 60.
		return Mathf.RoundToInt((float)_fpsRecords / (float)_records);
	}

	private void StartRecording()
	{
		_recording = true;
		Invoke("StopRecording", _recordingSeconds);
	}
	
	private void StopRecording()
	{
		_recording = false;
		_logger.Log(LogType.Log, "Avg FPS Counter", this, $"FPS avarage after {_recordingSeconds} seconds - {FPSAvg()} FPS");
	}
}
