/*
 * Wraps a complete RIFF WAV file stored at an offset in its container. The header is parsed first,
 * the sample data is then read on a worker thread, and the clip's length, rate, depth and channel
 * count are copied from the parsed header afterwards.
 */
using System;
using System.Collections;
using System.Threading;
using System.IO;
using GarvoVo.DigitalAudio;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    /// <summary>
    /// Container for a WAV file
    /// </summary>
    public class WAVClip:SoundClip
    {
        /// <summary>
        /// Uses the three-argument base constructor, which sets the length to 0. The real length is
        /// only known once LoadFileData has run.
        /// </summary>
        public WAVClip(string name, SoundClipContainerFile parentFile, long offset):
            base(name, parentFile, offset){}

        public override void LoadFileData(){
            FileStream inputFile = new FileStream(_ParentSoundClipContainerFile.Path, FileMode.Open, FileAccess.Read);
            inputFile.Seek(_Offset, SeekOrigin.Begin);
            try{
                _WAVFile = WAVFile.FromStreamHeaderOnly(inputFile);
            }
            catch(Exception ex){
                // A header that fails to parse is recorded as a non-fatal error. The method
                // returns with _WAVFile not set and the format fields left at their defaults.
                inputFile.Close();
                _ErrorOccurred = true;
                _LastErrorMessage = ex.Message;
                return;
            }
            Thread t = new Thread(new ParameterizedThreadStart(this._WAVFile.ReadDataThreaded));
            t.Start(inputFile);

            do{
                _IOPercent = _WAVFile.Progress();
                Thread.Sleep(5);
            }while(t.IsAlive);

            inputFile.Close();
            // The length is the header plus the data chunk. For example, a 44-byte header with
            // 88200 data bytes gives 88244.
            _Length = _WAVFile.HeaderLength + _WAVFile.SubChunk2Size;
            _SampleRate = _WAVFile.SampleRate;
            _BitDepth = _WAVFile.BitsPerSample;
            _NumChannels = _WAVFile.NumChannels;
        }

        /// <summary>
        /// Every field comes from _WAVFile, so LoadFileData must have succeeded before this is
        /// called.
        /// </summary>
        protected override Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","RIFF WAV File");
            info.Add("Chunk ID", _WAVFile.ChunkID.ToString());
            info.Add("Chunk Size", _WAVFile.ChunkSize.ToString());
            info.Add("Format", _WAVFile.Format.ToString());
            info.Add("Sub-Chunk 1 ID", _WAVFile.SubChunk1ID.ToString());
            info.Add("Sub-Chunk 1 Size", _WAVFile.SubChunk1Size.ToString() + " bytes");
            info.Add("Audio Format", _WAVFile.AudioFormat.ToString());
            info.Add("Byte Rate", _WAVFile.ByteRate.ToString());
            info.Add("Block Align", _WAVFile.BlockAlign.ToString());
            info.Add("Sub-Chunk 2 ID", _WAVFile.SubChunk2ID.ToString());
            info.Add("Sub-Chunk 2 Size", _WAVFile.SubChunk2Size.ToString() + " bytes");
            return info;
        }
    }
}
