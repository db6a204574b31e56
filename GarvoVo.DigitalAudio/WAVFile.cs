using System;
using System.IO;
using GarvoVo.Shared;

namespace GarvoVo.DigitalAudio
{
	/// <summary>
	/// Holds the header fields of a 44-byte PCM WAV header and keeps the waveform bytes in a
	/// temporary file whose first 44 bytes are that same header, so WriteData copies out a complete
	/// file. There is no finalizer, so Dispose must be called to remove the temporary file.
	/// </summary>
	public class WAVFile : IDisposable, IProgress
	{
		#region Properties
		/// <summary>
		/// WriteBigEndian writes the identifier fields most significant byte first. Sizes and rates
		/// go through BinaryWriter, which writes little-endian.
		/// </summary>
		protected uint _ChunkID = 1380533830;//"RIFF"
		/// <exclude/>
		public uint ChunkID { get { return this._ChunkID; } }
		
		protected uint _ChunkSize;
		/// <exclude/>
		public uint ChunkSize { get { return this._ChunkSize; } }
		
		protected uint _Format = 1463899717;//"WAVE";
		/// <exclude/>
		public uint Format { get { return this._Format; } }
		
		protected uint _SubChunk1ID = 1718449184;//"fmt "
		/// <exclude/>
		public uint SubChunk1ID { get { return this._SubChunk1ID; } }
		
		protected uint _SubChunk1Size = 16;
		/// <exclude/>
		public uint SubChunk1Size { get { return this._SubChunk1Size; } }
		
		protected ushort _AudioFormat = 1;
		/// <exclude/>
		public ushort AudioFormat { get { return this._AudioFormat; } }
		
		protected ushort _NumChannels;
		/// <exclude/>
		public ushort NumChannels { get { return this._NumChannels; } }
		
		protected uint _SampleRate;
		/// <exclude/>
		public uint SampleRate { get { return this._SampleRate; } }
		
		protected uint _ByteRate;
		/// <exclude/>
		public uint ByteRate { get { return this._ByteRate; } }
		
		protected ushort _BlockAlign;
		/// <exclude/>
		public ushort BlockAlign { get { return this._BlockAlign; } }
		
		protected ushort _BitsPerSample;
		/// <exclude/>
		public ushort BitsPerSample { get { return this._BitsPerSample; } }
		
		protected uint _SubChunk2ID = 1684108385;//"data";
		/// <exclude/>
		public uint SubChunk2ID { get { return this._SubChunk2ID; } }
		
		protected uint _SubChunk2Size;
		/// <exclude/>
		public uint SubChunk2Size { get { return this._SubChunk2Size; } }

		/// <summary>
		/// 12 bytes of RIFF header, 8 + 16 for the fmt chunk and 8 for the data chunk header: 12 +
		/// 24 + 8 = 44.
		/// </summary>
		protected int _HeaderLength = 44;
		/// <exclude/>
		public int HeaderLength { get { return this._HeaderLength; } }

		//The total number of samples in the data table
		protected uint _NumSamplesPerChannel;
		/// <summary>
		/// Number of samples per channel
		/// </summary>
		public uint NumSamplesPerChannel { get { return this._NumSamplesPerChannel; } }

		//Path to the temporary file where the digital audio data is stored
		protected string _TempFilePath;
		/// <summary>
		/// Path to the temporary file where the digital audio data is stored
		/// </summary>
		public string TempFilePath { get { return this._TempFilePath; } set { this._TempFilePath = value; } }

		//Percentage progress reporter for I/O
		protected double _IOPercent = 0;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="numChannels">Number of channels (between 1 and 10)</param>
		/// <param name="sampleRate">Sampling rate in Hertz</param>
		/// <param name="bitsPerSample">Must be either 8 or 16</param>
		/// <param name="numSamplesPerChannel">Total number of samples in the data table</param>
		public WAVFile(ushort numChannels, uint sampleRate, ushort bitsPerSample, uint numSamplesPerChannel)
		{
			//Check for valid numChannels value
			if (numChannels < 1 || numChannels > 10)
			{
				throw new InvalidParameterValueException("Number of channels of digital audio must be between 1 and 10.");
			}

			//Check for valid bitsPerSample value
			switch (bitsPerSample)
			{
				case 8:
				case 16:
					this._NumChannels = numChannels;
					this._SampleRate = sampleRate;
					this._BitsPerSample = bitsPerSample;
					this._NumSamplesPerChannel = numSamplesPerChannel;

					//Calculate the other header fields
					this._ByteRate = (uint)(sampleRate * numChannels * (bitsPerSample / 8));
					// With 44100 Hz, 2 channels and 16 bits, ByteRate above is 44100 * 2 * 2 =
					// 176400 and BlockAlign is 2 * 2 = 4.
					this._BlockAlign = (ushort)(numChannels * (bitsPerSample / 8));
					this._SubChunk2Size = (uint)(numSamplesPerChannel * numChannels * (bitsPerSample / 8));
					// ChunkSize counts everything after its own 8 bytes, which is 36 header bytes
					// plus the data. 1000 stereo 16-bit samples give SubChunk2Size 4000 and
					// ChunkSize 4036.
					this._ChunkSize = ((this._SubChunk2Size) + 36);

					//Sample data must be an even number of bytes, so pad the file out if 
					//necessary
					if (this._ChunkSize % 2 == 1)
					{
						// Only ChunkSize takes the pad byte, and SubChunk2Size keeps the odd
						// count. Example: 3 mono 8-bit samples give 3 and 39, and 39 is raised to
						// 40.
						this._ChunkSize++;
					}

					//Create a temporary stream to store the waveform data
					string tempPath = System.IO.Path.GetTempFileName();
					// GetTempFileName creates an empty file. A sibling name ending in ".wav" is
					// used instead, and the created file is deleted.
					this._TempFilePath = tempPath + ".wav";
					System.IO.File.Delete(tempPath);
					// The header goes in first so that ReadData can append the waveform bytes
					// right after it.
					this.WriteHeader(this._TempFilePath);
					break;
				default:
					throw new InvalidParameterValueException("Bits per sample must be 8 or 16");
			}
		}

		/// <summary>
		/// creates a new WAV object from an input stream, but does not store or aggregate actual
		/// waveform data. (This allows faster processing.)
		/// </summary>
		/// <param name="inStream">The stream containing the WAV file</param>
		/// <returns>A WAV object</returns>
		public static WAVFile FromStreamHeaderOnly(System.IO.Stream inStream)
		{
			// The reader is never closed, because closing it would close inStream, and
			// FromStreamFull keeps reading from it after the header.
			BinaryReader inReader = new BinaryReader(inStream);

			//Verify that this file is a RIFF file
			uint chunkID = inReader.ReadUInt32();
			// IDs are compared as ReadUInt32 returns them, least significant byte first. These
			// constants are therefore not the same numbers as the field initializers, which are
			// written in the opposite order.
			if (chunkID != 1179011410)
			{
				throw new InvalidFileFormatException("Data format unrecognized. Stream does not begin with 'RIFF' header.");
			}

			// Read only to move past it; its value is not checked.
			uint chunkSize = inReader.ReadUInt32();

			//Verify that this file is a .WAV file
			uint format = inReader.ReadUInt32();
			if (format != 1163280727)
			{
				throw new InvalidFileFormatException("Data format unrecognized. RIFF format ID is not 'WAVE'.");
			}
			//Now, in the "fmt" subchunk
			uint subChunk1ID = inReader.ReadUInt32();
			if (subChunk1ID != 544501094)
			{
				throw new InvalidFileFormatException("Data format unrecognized. Sub-chunk 1 ID is not 'fmt '.");
			}
			uint subChunk1Size = inReader.ReadUInt32();
			ushort audioFormat = inReader.ReadUInt16();
			// Only the plain 16-byte fmt body is accepted. That keeps every following field at a
			// fixed offset and requires the data chunk to come straight after it.
			if (subChunk1Size != 16 || audioFormat != 1)
			{
				throw new InvalidFileFormatException("Data format unrecognized. Only uncompressed PCM linear encoding is supported.");
			}
			ushort numChannels = inReader.ReadUInt16();
			uint sampleRate = inReader.ReadUInt32();
			uint byteRate = inReader.ReadUInt32();
			ushort blockAlign = inReader.ReadUInt16();
			ushort bitsPerSample = inReader.ReadUInt16();

			//Read in the data chunk
			uint subChunk2ID = inReader.ReadUInt32();
			if (subChunk2ID != 1635017060)
			{
				throw new InvalidFileFormatException("Data format unrecognized. Sub-chunk 2 ID is not 'data'.");
			}
			uint subChunk2Size = inReader.ReadUInt32();

			//Now create the object and return it.
			WAVFile waveData;
			if (bitsPerSample == 8)
			{
				// A zero channel count yields zero samples here instead of dividing by zero, and
				// the constructor then rejects the count.
				waveData = new WAVFile(numChannels, sampleRate, bitsPerSample, (numChannels == 0 ? 0 : subChunk2Size / numChannels));
			}
			else if (bitsPerSample == 16)
			{
				// Example: 4000 data bytes of 16-bit stereo give 4000 / 2 / 2 = 1000 samples per
				// channel.
				waveData = new WAVFile(numChannels, sampleRate, bitsPerSample, (numChannels == 0 ? 0 : subChunk2Size / 2 / numChannels));
			}
			else
			{
				throw new InvalidFileFormatException("This stream indicates " + bitsPerSample.ToString() + " bits per sample. Only 8- and 16-bit formats are supported.");
			}

			//Check the values
			if (waveData.ByteRate != byteRate)
			{
				// The constructor has already created a temporary file, so it is removed before
				// each throw.
				waveData.Dispose();
				throw new UnexpectedParameterValueException("ByteRate mismatch. Header: " + byteRate.ToString() + ", Calculated: " + waveData.ByteRate.ToString());
			}
			if (waveData.BlockAlign != blockAlign)
			{
				waveData.Dispose();
				throw new UnexpectedParameterValueException("BlockAlign mismatch. Header: " + blockAlign.ToString() + ", Calculated: " + waveData.BlockAlign.ToString());
			}
			// The integer division above drops any partial frame, so a data size that is not a
			// whole number of frames fails here. Example: 4001 bytes of 16-bit stereo give 1000
			// samples, which recompute to 4000.
			if (waveData.SubChunk2Size != subChunk2Size)
			{
				waveData.Dispose();
				throw new UnexpectedParameterValueException("SubChunk2Size mismatch. Header: " + subChunk2Size.ToString() + ", Calculated: " + waveData.SubChunk2Size.ToString());
			}

			return waveData;
		}

		/// <summary>
		/// creates a new WAV object from an input stream
		/// </summary>
		/// <param name="inStream">The stream containing the WAV file</param>
		/// <returns>A WAV object</returns>
		public static WAVFile FromStreamFull(System.IO.Stream inStream)
		{
			WAVFile waveData = FromStreamHeaderOnly(inStream);

			//Store the data in a temporary file
			waveData.ReadData(inStream);

			// This closes the caller's stream.
			inStream.Close();
			return waveData;
		}
		#endregion

		#region Routines
		/// <summary>
		/// FileMode.Append creates the file if needed. On an existing file, the header is added at
		/// its end.
		/// </summary>
		public void WriteHeader(string filePath)
		{
			//Open stream
			FileStream outStream = new FileStream(filePath, System.IO.FileMode.Append, System.IO.FileAccess.Write);

			//Write
			WriteHeader(outStream);

			//Close stream
			outStream.Close();
		}

		public void WriteHeader(System.IO.Stream outStream)
		{
			// This overload always closes the stream.
			WriteHeader(outStream, true);
		}

		/// <summary>
		/// Writes a WAV file to an output stream
		/// </summary>
		/// <param name="outStream">The output stream</param>
		public void WriteHeader(System.IO.Stream outStream, bool closeStream)
		{
			BinaryWriter outWriter = new BinaryWriter(outStream);

			//Write out the header
			WriteBigEndian(outWriter, _ChunkID);
			outWriter.Write(_ChunkSize);
			WriteBigEndian(outWriter, _Format);
			WriteBigEndian(outWriter, _SubChunk1ID);

			outWriter.Write(_SubChunk1Size);
			outWriter.Write(_AudioFormat);
			outWriter.Write(_NumChannels);
			outWriter.Write(_SampleRate);
			outWriter.Write(_ByteRate);
			outWriter.Write(_BlockAlign);
			outWriter.Write(_BitsPerSample);
			WriteBigEndian(outWriter, _SubChunk2ID);
			outWriter.Write(_SubChunk2Size);

			//Close stream if appropriate
			if (closeStream)
			{
				// Closing the BinaryWriter also closes outStream.
				outWriter.Close();
			}
		}

		public void WriteData(System.IO.Stream outStream)
		{
			//Initialize progress indicator
			_IOPercent = 0;

			//Open input stream
			FileStream waveformInFileStream = new FileStream(_TempFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			// This length includes the 44 header bytes, so the progress fraction covers the whole
			// file.
			long waveformLength = waveformInFileStream.Length;
			long byteCount = 0;

			//Write to the stream
			bool endOfData = false;
			do
			{
				int inByte = waveformInFileStream.ReadByte();
				if (inByte == -1)
				{
					endOfData = true;
					continue;
				}
				outStream.WriteByte((byte)inByte);
				// This is the fraction of bytes written before the current one. Exactly 1 is only
				// set after the loop.
				this._IOPercent = (double)byteCount / waveformLength;
				byteCount++;
			} while (!endOfData);

			//Close
			waveformInFileStream.Close();
			this._IOPercent = 1;
		}

		/// <summary>
		/// Takes an object so it can be used as a ParameterizedThreadStart target.
		/// </summary>
		public void WriteDataThreaded(Object outStream)
		{
			try
			{
				WriteData((System.IO.Stream)outStream);
			}
			catch (System.InvalidCastException)
			{
				throw new System.InvalidCastException("Passed object must be a Stream");
			}
		}

		public void ReadData(System.IO.Stream inStream)
		{
			//Initialize progress indicator
			_IOPercent = 0;

			//Open input stream
			FileStream waveformOutFileStream = new FileStream(_TempFilePath, System.IO.FileMode.Append, System.IO.FileAccess.Write);
			long byteCount = 0;
			// Example: 1000 stereo 16-bit samples give 4000 bytes. Copying stops at this count
			// even if the stream continues.
			long waveformLength = _NumChannels * _NumSamplesPerChannel * (_BitsPerSample / 8);

			//Write to the stream
			bool endOfData = false;
			do
			{
				int inByte = inStream.ReadByte();
				// The byte read when the limit is reached is dropped, so inStream ends up one byte
				// past the data. A short stream simply ends the copy early.
				if (inByte == -1 || byteCount >= waveformLength)
				{
					endOfData = true;
					continue;
				}
				waveformOutFileStream.WriteByte((byte)inByte);
				this._IOPercent = (double)byteCount / waveformLength;
				byteCount++;
			} while (!endOfData);

			//Pad the data out to an even number of bytes, as the chunk size counts
			if (waveformLength % 2 == 1)
			{
				// Padding follows the expected length, which matches the pad byte the constructor
				// counted in ChunkSize.
				waveformOutFileStream.WriteByte(0);
			}

			//Close
			waveformOutFileStream.Close();
			this._IOPercent = 1;
		}

		public void ReadDataThreaded(Object inStream)
		{
			try
			{
				ReadData((System.IO.Stream)inStream);
			}
			catch (System.InvalidCastException)
			{
				throw new System.InvalidCastException("Passed object must be a Stream");
			}
		}

		/// <summary>
		/// The method converts a little-endian 32-bit unsigned integer into 4 bytes in big-endian order (inverting the original byte order).
		/// </summary>
		/// <param name="outWriter">The writer to write the bytes to</param>
		/// <param name="littleEndianUInt">The little-endian 32-bit unsigned integer</param>
		protected void WriteBigEndian(BinaryWriter outWriter, uint littleEndianUInt)
		{
			// Byte 0 is the most significant, so bytes go out from high to low. Example:
			// 0x12345678 is written as 12 34 56 78.
			outWriter.Write(this.GetNthByte(littleEndianUInt, 0));
			outWriter.Write(this.GetNthByte(littleEndianUInt, 1));
			outWriter.Write(this.GetNthByte(littleEndianUInt, 2));
			outWriter.Write(this.GetNthByte(littleEndianUInt, 3));
		}

		/// <summary>
		/// Returns the specified byte from a 32-bit unsigned integer
		/// </summary>
		/// <param name="inUInt">The unsigned integer</param>
		/// <param name="byteNumber">The 0-indexed position of the byte to be returned</param>
		/// <returns>The nth byte as a byte</returns>
		protected byte GetNthByte(uint inUInt, int byteNumber)
		{
			//Shift left to zero out bytes which should be ignored.
			uint shiftedLeft = inUInt << ((8 * byteNumber));
			//Shift right so that we have a 8-bit integer by itself.
			uint shiftedRight = shiftedLeft >> 24;
			//Cast to byte and return.
			return (byte)shiftedRight;
		}
	
		/// <summary>
		/// Returns the specified byte from a 16-bit unsigned integer.
		/// </summary>
		/// <param name="inUShort">The unsigned integer.</param>
		/// <param name="byteNumber">The 0-indexed position of the byte to be returned</param>
		/// <returns>The nth byte as a byte</returns>
		protected byte GetNthByte(ushort inUShort, int byteNumber)
		{
			//Do the same thing as the other overloaded method.
			uint shiftedLeft = ((uint)inUShort) << (16 + (8 * byteNumber));
			// The extra 16 bits of shift line the 16-bit value up with the 32-bit overload.
			// Example: 0xABCD gives 0xAB for byteNumber 0 and 0xCD for 1.
			uint shiftedRight = shiftedLeft >> 24;
			return (byte)shiftedRight;
		}

		/// <summary>
		/// Update the raw IO progress property
		/// </summary>
		/// <param name="newPercent"></param>
		protected void UpdateIOPercent(double newPercent)
		{
			this._IOPercent = newPercent;
		}

		#region Interface Implementation
		#region IProgress
		/// <summary>
		/// Gets the amount of time completed, where 1.0 means 100% completed
		/// </summary>
		/// <returns>The amount of time completed, where 1.0 means 100% completed</returns>
		public double Progress()
		{
			return _IOPercent;
		}
		#endregion

		#region IDisposable
		/// <exclude/>
		public void Dispose()
		{
			// Nothing calls Dispose(false), so the temporary file is removed only through this
			// call.
			Dispose(true);
		}

		/// <exclude/>
		protected void Dispose(bool disposing)
		{
			// Only cleanup if we're actually being disposed (not during finalization)
			if (disposing)
			{
				// An IOException while deleting is swallowed, and the file is left in place.
				try
				{
					if (this._TempFilePath != null)
					{
						if (System.IO.File.Exists(this._TempFilePath))
						{
							System.IO.File.Delete(this._TempFilePath);
						}
					}
				}
				catch (System.IO.IOException)
				{
				}
			}
		}
		#endregion
		#endregion
		#endregion
	}
}
