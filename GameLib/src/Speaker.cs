/*
 * Records from the default microphone into one static clip, then copies the captured part into a
 * new clip when recording stops. StartRecord must run first, since it stores the clip that
 * StopRecord copies from and GetCurRecordLength reads the sample rate of. The position and length
 * queries return 0 when the device is not recording.
 */
using UnityEngine;

public class Speaker
{


	private static AudioClip RecordingClip;

	/// <summary>
	/// recordLength:records for 30 seconds.
	/// </summary>
	public static void StartRecord(int frequency = 44100, int recordLength = 30)
	{
		// Authorization is checked right after the request. Without it, or without any microphone,
		// the method logs a warning and leaves the earlier clip in place.
		Application.RequestUserAuthorization(UserAuthorization.Microphone);
		if (!Application.HasUserAuthorization(UserAuthorization.Microphone))
		{
			Debug.LogWarning("(Application.HasUserAuthorization(UserAuthorization.Microphone)) == false");
			return;
		}

		if (Microphone.devices.Length == 0)
		{
			Debug.LogWarning("Microphone.devices.Length == 0");
			return;
		}

		// Looping is off, so capture stops by itself after recordLength seconds.
		RecordingClip = Microphone.Start(null, false, recordLength, frequency);
	}


	/// <summary>
	/// Stops the record.
	/// </summary>
	/// <returns>The record.</returns>
	public static AudioClip StopRecord()
	{
		AudioClip audioClip;

		if (RecordingClip == null)
			return null;

		int position = Microphone.GetPosition(null);
		// A zero position falls back to the whole buffer length. For example, 30 s at 44100 Hz
		// gives 1323000 samples.
		if (position == 0)
			position = (int)(RecordingClip.length * RecordingClip.frequency);

		float[] soundData = new float[position - 1];

		RecordingClip.GetData(soundData, 0);
		audioClip = AudioClip.Create("record", position, RecordingClip.channels, RecordingClip.frequency, false, false);
		audioClip.SetData(soundData, 0);

		Microphone.End(null);

		return audioClip;
	}


	/// <summary>
	/// Determines whether this instance is recording with the specified device.
	/// </summary>
	/// <returns><c>true</c> if this instance is recording ; otherwise, <c>false</c>.</returns>
	/// <param name="device">Device.</param>
	public static bool IsRecording(string device = null)
	{
		return Microphone.IsRecording(device);
	}


	public static float GetCurPosition(string device = null)
	{
		if (!Microphone.IsRecording(device))
			return 0;

		return Microphone.GetPosition(device);
	}

	//获取当前录音音频的时间长度(秒)
	public static float GetCurRecordLength(string device = null)
	{
		if (!Microphone.IsRecording(device))
			return 0f;

		float length = 0f;
		length = ((float)Microphone.GetPosition(device)) / ((float)RecordingClip.frequency);
		return length;
	}
}
