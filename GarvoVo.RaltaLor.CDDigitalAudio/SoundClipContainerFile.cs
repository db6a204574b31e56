using System;
using System.Collections;
using System.Threading;
using System.IO;
using GarvoVo.Shared;
using GarvoVo.DigitalAudio;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    /// <summary>
    /// Abstract base class to contain one or more separate SoundClips
    /// </summary>
    public class SoundClipContainerFile:IDisposable, IProgress
    {
        /// <summary>
        /// A string indicator of the type of game this SoundClipContainerFile is from.
        /// </summary>
        protected string _TypeName;
        
        /// <summary>
        /// Type name indicator.
        /// </summary>
        public string TypeName{
            get{return _TypeName;}
        }

        /// <summary>
        /// Path to the SoundClipContainerFile.
        /// </summary>
        protected string _Path;
        
        /// <summary>
        /// Path to the SoundClipContainerFile.
        /// </summary>
        public string Path{
            get{return _Path;}
        }
        
        /// <summary>
        /// Array of SoundClips.
        /// </summary>
        protected SoundClip[] _SoundClips;
        
        /// <summary>
        /// Array of SoundClips.
        /// </summary>
        public SoundClip[] SoundClips{
            get{return _SoundClips;}
        }

        /// <summary>
        /// Progress of the current I/O operation on a scale of 0 to 1.
        /// </summary>
        protected double _IOPercent;

        /// <summary>
        /// Loads a file.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        public SoundClipContainerFile(string path){
            _Path = path;
        }

        /// <summary>
        /// Loads the file.
        /// </summary>
        public virtual void LoadFile(){}

        /// <summary>
        /// Loads each of the SoundClips in the SoundClipContainerFile.
        /// </summary>
        public void LoadClipData()
        {
            // Requires LoadFile to have filled _SoundClips first. With no clips, percentPerFile
            // becomes infinity but the loop never runs.
            int numFiles = _SoundClips.GetUpperBound(0)+1;
            double percentPerFile = 1.0 / numFiles;
            for(int i=0; i<numFiles; i++)
            {
                // Clips load one at a time, since each thread is polled to completion before the
                // next starts.
                Thread t = new Thread(new ThreadStart(_SoundClips[i].LoadFileData));
                t.Start();

                do{
                    // Finished clips plus the current clip's fraction, e.g. 4 clips, third clip
                    // half done: 0.25*2 + 0.25*0.5 = 0.625.
                    _IOPercent = (percentPerFile * i) + (percentPerFile * _SoundClips[i].Progress());
                    Thread.Sleep(5);
                }while(t.IsAlive);
            }
        }

        /// <summary>
        /// Creates a Hashtable of attributes and their string representations (such as
        /// number of files, path, et cetera)
        /// </summary>
        /// <returns>Hashtable of attributes.</returns>
        public Hashtable GetInfo()
        {
            // Hashtable.Add throws on a duplicate key, so subclasses must not add "Path" or
            // "Number of Clips" themselves.
            Hashtable info = GetSubclassInfo();
            info.Add("Path",_Path);
            if(_SoundClips != null){
                info.Add("Number of Clips", _SoundClips.GetLength(0));
            }
            return info;
        }

        /// <summary>
        /// Creates a Hashtable of attributes and their string representations (such as
        /// number of files, path, et cetera).  This important for derived classes, but
        /// they should also call GetInfo() in the base class.
        /// </summary>
        /// <returns>Hashtable of attributes.</returns>
        protected virtual Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","Sound Clip Container File Superclass");
            return info;
        }

        /// <summary>
        /// Reports on the progress of the container-loading
        /// process.  Designed for multithreaded programming.
        /// </summary>
        /// <returns>The container loading progress on a scale of 0 to 1.</returns>
        public double Progress()
        {
            return _IOPercent;
        }

        /// <summary>
        /// Allows cleanup of streams, et. al.
        /// </summary>
        public void Dispose()
        {
            // Dispose of the managed resources.
            Dispose(true);
        }
        
        protected void Dispose(bool disposing)
        {
            // Nothing is released when disposing is false, and null entries in the array are
            // skipped.
            if (disposing && _SoundClips != null)
            {
                foreach(SoundClip clip in _SoundClips)
                {
                    if(clip != null)
                    {
                        clip.Dispose();
                    }
                }
            }
        }
    }
}
