/*
 * Reads one raw 16-bit PCM clip at 22050 Hz from a byte range of its container file into a
 * WAVFile. The reading runs on a worker thread while this method polls its progress.
 */
using System;
using System.Collections;
using System.Threading;
using System.IO;
using GarvoVo.DigitalAudio;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    public class SR1PCMonolithicAudioClip:SoundClip
    {
        public SR1PCMonolithicAudioClip(string name, SoundClipContainerFile parentFile, long offset, long length, ushort numChannels):
            base(name, parentFile, offset, length)
        {
            _NumChannels = numChannels;
            _SampleRate = 22050;
            _BitDepth = 16;
        }

        public override void LoadFileData(){
            // Bytes are halved to samples and then split across channels. For example, 88200 bytes
            // with 2 channels gives 22050 samples per channel, one second at 22050 Hz; integer
            // division drops any leftover byte.
            uint numSamplesPerChannel = (uint)((_Length/2)/_NumChannels); // 2 bytes/16 bits per sample
            FileStream inputFile = new FileStream(_ParentSoundClipContainerFile.Path, FileMode.Open, FileAccess.Read);
            inputFile.Seek(_Offset, SeekOrigin.Begin);

            _WAVFile = new WAVFile(_NumChannels, _SampleRate, _BitDepth, numSamplesPerChannel);
            Thread t = new Thread(new ParameterizedThreadStart(this._WAVFile.ReadDataThreaded));
            t.Start(inputFile);

            // Polls every 5 ms, copying the WAVFile progress into _IOPercent. The stream is closed
            // only after the thread ends, because the worker is still reading from it until then.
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
