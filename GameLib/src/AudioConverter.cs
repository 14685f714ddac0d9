using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Converts between Unity float samples in [-1, 1] and 8-bit unsigned or 16-bit signed PCM, with
/// interleaved channels and one output slot per input sample.
/// </summary>
public class AudioConverter
{

	/// <summary>
	/// 将AudioClip音频数据转换为Byte音频数据
	/// 音频格式: 8位 PCM
	/// </summary>
	public static byte[] ToBytes(AudioClip clip)
	{
		float[] samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);
		byte[] samples_output = new byte[clip.samples * clip.channels];
		for (int i = 0; i < samples.Length; ++i)
		{
			// Maps a float sample to unsigned 8-bit with silence at 127: 0.0 gives 127, 1.0 gives
			// 255 and -1.0 gives -1, which the clamp raises to 0.
			float value = samples[i] * 128;
			int valueInt = Mathf.RoundToInt(value);
			valueInt += 127;
			if (valueInt < 0)
				valueInt = 0;
			if (valueInt > 255)
				valueInt = 255;
			samples_output[i] = (byte)(valueInt);
		}
		return (samples_output);
	}

	/// <summary>
	/// 将采样数据转换为Byte音频数据
	/// 音频格式: 8位 PCM
	/// </summary>
	public static byte[] ToBytes(float[] samples,int samplesLength, int channels = 1)
	{
		// The output length comes from samplesLength * channels, but the loop runs over
		// samples.Length, so samples must hold no more values than that product.
		byte[] samples_output = new byte[samplesLength * channels];
		for (int i = 0; i < samples.Length; ++i)
		{
			float value = samples[i] * 128;
			int valueInt = Mathf.RoundToInt(value);
			valueInt += 127;
			if (valueInt < 0)
				valueInt = 0;
			if (valueInt > 255)
				valueInt = 255;
			samples_output[i] = (byte)(valueInt);
		}
		return (samples_output);
	}


	/// <summary>
	/// 将AudioClip音频数据转换为Short音频数据
	/// gain:音量
	/// 音频格式: S16_LITTLE_ENDIAN
	/// </summary>
	public static short[] ToShorts(AudioClip clip, float gain = 1f)
	{
		float[] samples = new float[clip.samples * clip.channels];
		clip.GetData(samples, 0);

		short[] samples_output = new short[clip.samples * clip.channels];
		for (int i = 0; i < samples.Length; ++i)
		{
			float value = samples[i] * gain;
			// Gain can push a value past full scale, so it is clipped to ±1 before scaling.
			if (Mathf.Abs(value) > 1)
			{
				if (value > 0)
					value = 1;
				else
					value = -1;
			}
			// Scales by 32767, so a full-scale sample of 1.0 becomes 32767 and the 16-bit
			// output uses the full short range.
			float value2 = value * 32767;
			samples_output[i] = (short)(value2);
		}
		return (samples_output);
	}

	/// <summary>
	/// 将采样数据转换为Short音频数据
	/// </summary>
	/// <param name="samples">采样数据</param>
	/// <returns>存储16位音频数据</returns>
	public static short[] ToShorts(float[] samples, int samplesLength, int channels = 1, float gain = 1f)
	{
		short[] samples_output = new short[samplesLength * channels];
		for (int i = 0; i < samples.Length; ++i)
		{
			float value = samples[i] * gain;
			if (Mathf.Abs(value) > 1)
			{
				if (value > 0)
					value = 1;
				else
					value = -1;
			}
			// This uses the same 32767 scale as the clip overload, so ToAudioClip(short[]) can
			// divide by it to get back the original level.
			float value2 = value * 32767;
			samples_output[i] = (short)(value2);
		}
		return (samples_output);
	}


	/// <summary>
	/// 8位音频格式数据转换AudioClip音频数据
	/// gain:音量 [0-1]
	/// </summary>
	/// <param name="data">Byte音频数据</param>
	/// <param name="channels">声道数</param>
	/// <param name="frequency">采样率</param>
	/// <param name="is3D">3D音效</param>
	public static AudioClip ToAudioClip(byte[] data, int channels, int frequency, bool is3D, float gain)
	{
		float[] samples = new float[data.Length];
		for (int i = 0; i < samples.Length; ++i)
		{
			int value = data[i];
			// Reverses the 8-bit mapping: byte 127 gives 0, 255 gives 1.0 and 0 gives about -0.99.
			value -= 127;
			samples[i] = ((float)(value / 128f)) * gain;
		}

		// Unity counts length in frames, so data.Length is divided by channels; any trailing
		// partial frame is dropped.
		AudioClip clip = AudioClip.Create("clip", data.Length / channels, channels, frequency, is3D, false);
		clip.SetData(samples, 0);
		return clip;
	}

	/// <summary>
	/// 16位音频格式数据转换AudioClip音频数据
	/// gain:音量[0-1]
	/// </summary>
	/// <param name="data">Short音频数据</param>
	/// <param name="channels">声道数</param>
	/// <param name="frequency">采样率</param>
	/// <param name="is3D">3D音效</param>
	/// <returns></returns>
	public static AudioClip ToAudioClip(short[] data, int channels, int frequency, bool is3D, float gain)
	{
		float[] samples = new float[data.Length];
		for (int i = 0; i < samples.Length; ++i)
		{
			int value = data[i];
			// Divides by the same 32767 used in ToShorts, so a round trip keeps the sample level.
			samples[i] = (float)value / 32767f * gain;
		}

		AudioClip clip = AudioClip.Create("clip", data.Length / channels, channels, frequency, is3D, false);
		clip.SetData(samples, 0);

		return clip;
	}



	/// <summary>
	/// Joins the byte chunks in list order and decodes them as a single 8-bit clip.
	/// </summary>
	public static AudioClip ToAudioClip(List<byte[]> samples, int channels, int frequency, bool is3D, float gain)
	{
		AudioClip audioclip = null;

		List<byte> samplesAll = new List<byte>();
		for (int i = 0, len = samples.Count; i < len; ++i)
		{
			samplesAll.AddRange(samples[i]);
		}
		audioclip = ToAudioClip(samplesAll.ToArray(), channels, frequency, is3D, gain);

		return audioclip;
	}
}
