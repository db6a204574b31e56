/*
 * Treats a standalone WAV file as a container holding exactly one WAVClip at offset 0, named after
 * the file without its extension. LoadFile does no reading itself.
 */
using System;
using System.Collections;
using System.IO;
using GarvoVo.Shared;
using GarvoVo.DigitalAudio;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    public class WAVContainer:SoundClipContainerFile
    {
        public WAVContainer(string path):base(path){}

        public override void LoadFile()
        {
            _SoundClips = new SoundClip[1];
            // Split the filename into its folders
            string[] folders = _Path.Split('\\');
            // full filename
            string fileNameAndExt = folders[folders.GetUpperBound(0)];

            // Only the last dot is cut, so "track.01.wav" becomes "track.01", and a name with no
            // dot is kept whole.
            _SoundClips[0] = new WAVClip(fileNameAndExt.LastIndexOf('.') < 0 ? fileNameAndExt : fileNameAndExt.Substring(0,fileNameAndExt.LastIndexOf('.')),this, 0);
        }

        protected override Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","RIFF WAV File Pass-Through Container");
            return info;
        }
    }
}
