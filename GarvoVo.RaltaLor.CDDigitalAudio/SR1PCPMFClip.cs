/*
 * Reads one mono 16-bit PCM clip from a PMF container. Each clip starts with an 8-byte loop header
 * followed by sample data, which is loaded into a WAVFile on a worker thread while progress is
 * polled.
 */
using System;
using System.Collections;
using System.Threading;
using System.IO;
using GarvoVo.Shared;
using GarvoVo.DigitalAudio;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    public class SR1PCPMFClip:SoundClip
    {
        protected const long _HeaderLength = 8;

        /// <summary>
        /// The base gets the length minus the 8-byte loop header, so _Length counts only sample
        /// bytes while _Offset still points at the header.
        /// </summary>
        public SR1PCPMFClip(string name, SoundClipContainerFile parentFile, long offset, long length, uint sampleRate):
            base(name, parentFile, offset, length - _HeaderLength)
        {
            _NumChannels = 1;
            _SampleRate = sampleRate;
            _BitDepth = 16;
        }

        public override void LoadFileData(){
            // Because _Length excludes the header, 44100 bytes here gives 22050 samples.
            uint numSamplesPerChannel = (uint)((_Length/2)/_NumChannels); // 2 bytes/16 bits per sample
            FileStream inputFile = new FileStream(_ParentSoundClipContainerFile.Path, FileMode.Open, FileAccess.Read);
            inputFile.Seek(_Offset, SeekOrigin.Begin);
            BinaryReader inputReader = new BinaryReader(inputFile);

            // Read loop points
            long loopStart = inputReader.ReadUInt32();
            long loopEnd = inputReader.ReadUInt32();
            // When both values are zero no loop point is recorded and _LoopPoints stays null. A
            // nonzero value gives a single loop point, kept as read.
            if(loopStart > 0 || loopEnd > 0){
                LoopPoint loopPoint = new LoopPoint(loopStart, loopEnd);
                _LoopPoints = new LoopPoint[]{loopPoint};
            }

            // The two reads have advanced the stream by 8 bytes, so the worker starts at the
            // sample data rather than the header.
            _WAVFile = new WAVFile(_NumChannels, _SampleRate, _BitDepth, numSamplesPerChannel);
            Thread t = new Thread(new ParameterizedThreadStart(this._WAVFile.ReadDataThreaded));
            t.Start(inputFile);

            do{
                _IOPercent = _WAVFile.Progress();
                Thread.Sleep(5);
            }while(t.IsAlive);

            inputFile.Close();
        }

        protected override Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","Soul Reaver (PC) PCM audio");
            return info;
        }
    }
}
