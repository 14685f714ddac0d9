// Stands in for the Unity engine's Microphone: the device has one microphone, and what it hears is
// a steady 440 Hz tone at half of full scale. Recording runs on the real clock: the position
// advances by `frequency` samples a second from Start until End, or until a clip that does not
// loop is full.
using System;

namespace UnityEngine
{
	public sealed partial class Microphone
	{
		const string Device = "microphone";
		static AudioClip s_clip;
		static bool s_loop;
		static float s_start;

		public static string[] devices { get { return new string[] { Device }; } }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			s_clip = AudioClip.Create(Device, lengthSec * frequency, 1, frequency, false, false);
			float[] tone = new float[s_clip.samples];
			for (int i = 0; i < tone.Length; i++)
			{
				tone[i] = 0.5f * (float)Math.Sin(2.0 * Math.PI * 440.0 * i / frequency);
			}
			s_clip.SetData(tone, 0);
			s_loop = loop;
			s_start = Time.realtimeSinceStartup;
			return s_clip;
		}

		public static void End(string deviceName) { s_clip = null; }

		public static bool IsRecording(string deviceName)
		{
			return s_clip != null && (s_loop || Heard() < s_clip.samples);
		}

		// the sample the recording has reached
		public static int GetPosition(string deviceName)
		{
			if (s_clip == null) return 0;
			long heard = Heard();
			return (int)(s_loop ? heard % s_clip.samples : Math.Min(heard, s_clip.samples));
		}

		static long Heard()
		{
			return (long)((Time.realtimeSinceStartup - s_start) * s_clip.frequency);
		}
	}
}
