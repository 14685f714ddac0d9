using System.IO;

namespace SoulGame
{
	/// <summary>
	/// An object that saves itself as bytes and reads itself back (ToBinary/FromBinary in the same
	/// field order).
	/// </summary>
	public interface ISerializable
	{
		byte[] ToBinary();
		void FromBinary(byte[] data);
	}

	/// <summary>
	/// Writes values one after another (little-endian) with Put and reads them back in the same
	/// order with Get. new Serializer() writes, new Serializer(data) reads; Data is the bytes
	/// written so far.
	/// </summary>
	public class Serializer
	{
		private MemoryStream mStream;
		private BinaryWriter mWriter;
		private BinaryReader mReader;

		public Serializer()
		{
			mStream = new MemoryStream();
			mWriter = new BinaryWriter(mStream);
		}

		public Serializer(byte[] data)
		{
			mStream = new MemoryStream(data ?? new byte[0]);
			mReader = new BinaryReader(mStream);
		}

		public byte[] Data
		{
			get
			{
				if (mWriter != null)
					mWriter.Flush();
				return mStream.ToArray();
			}
		}

		public void Put(uint value)
		{
			mWriter.Write(value);
		}

		/// <summary>
		/// Past the end of the data the value is 0.
		/// </summary>
		public void Get(out uint value)
		{
			value = mStream.Position + 4 <= mStream.Length ? mReader.ReadUInt32() : 0u;
		}
	}
}
