using System;
using System.Collections;
using System.IO;
using GarvoVo.Shared;
using GarvoVo.DigitalAudio;


namespace GarvoVo.RaltaLor.CDDigitalAudio{
    /// <summary>
    /// Abstract WAV-data container
    /// </summary>
    public class SoundClip:IDisposable, IProgress
    {
        /// <summary>
        /// A string indicator of the type of state in the game this type of SoundClip represents.
        /// </summary>
        protected string _TypeName;
        /// <summary>
        /// Type name indicator.
        /// </summary>
        public string TypeName{
            get{return _TypeName;}
        }

        /// <summary>
        /// The name of the SoundClip.
        /// </summary>
        protected string _Name;
        /// <summary>
        /// Name of SoundClip.
        /// </summary>
        public string Name{
            get{return _Name;}
        }
        
        /// <summary>
        /// Reference to the container file.
        /// </summary>
        protected SoundClipContainerFile _ParentSoundClipContainerFile;
        /// <summary>
        /// Reference to the SoundClipContainerFile that this SoundClip is stored in.
        /// </summary>
        public SoundClipContainerFile ParentSoundClipContainerFile{
            get{return _ParentSoundClipContainerFile;}
        }

        /// <summary>
        /// The offset in the SoundClipContainerFile that this SoundClip is stored at.
        /// </summary>
        protected long _Offset;
        /// <summary>
        /// The offset in the SoundClipContainerFile that this SoundClip is stored at.
        /// </summary>
        public long Offset{
            get{return _Offset;}
        }

        /// <summary>
        /// The length of the SoundClip when written to a file.
        /// </summary>
        protected long _Length;
        /// <summary>
        /// The length of the SoundClip when written to a file.
        /// </summary>
        public long Length{
            get{return _Length;}
        }

        /// <summary>
        /// The sample rate of the SoundClip.
        /// </summary>
        protected uint _SampleRate;
        
        /// <summary>
        /// Sample rate of the SoundClip
        /// </summary>
        public uint SampleRate{
            get{return _SampleRate;}
        }

        /// <summary>
        /// The bit depth of the SoundClip.
        /// </summary>
        protected ushort _BitDepth;
        /// <summary>
        /// The bit depth of the SoundClip.
        /// </summary>
        public ushort BitDepth{
            get{return _BitDepth;}
        }

        /// <summary>
        /// Number of channels.
        /// </summary>
        protected ushort _NumChannels;

        /// <summary>
        /// Number of channels.
        /// </summary>
        public ushort NumChannels{
            get{return _NumChannels;}
        }

        /// <summary>
        /// Loop points in the SoundClip.
        /// </summary>
        protected LoopPoint[] _LoopPoints;
        /// <summary>
        /// Loop points in the SoundClip.
        /// </summary>
        public LoopPoint[] LoopPoints{
            get{return _LoopPoints;}
        }

        /// <summary>
        /// Reference to the internal WAVFile.
        /// </summary>
        protected WAVFile _WAVFile;
        /// <summary>
        /// Reference to the internal WAVFile.
        /// </summary>
        public WAVFile WAVFile{
            get{return _WAVFile;}
        }

        /// <summary>
        /// Progress of the current I/O operation on a scale of 0 to 1.
        /// </summary>
        protected double _IOPercent;

        /// <summary>
        /// Indicates whether a non-fatal error occurred.
        /// </summary>
        protected bool _ErrorOccurred = false;
        /// <summary>
        /// Indicates whether a non-fatal error occurred.
        /// </summary>
        public bool ErrorOccurred{
            get{return _ErrorOccurred;}
        }
        
        /// <summary>
        /// Last non-fatal error message.
        /// </summary>
        protected string _LastErrorMessage = "";
        /// <summary>
        /// Last non-fatal error message.
        /// </summary>
        public string LastErrorMessage{
            get{return _LastErrorMessage;}
        }

        /// <summary>
        /// Creates a new SoundClip of the specified name.
        /// </summary>
        /// <param name="name">SoundClip's name.</param>
        /// <param name="parentFile">SoundClipContainerFile object that contains this SoundClip.</param>
        /// <param name="offset">Offset of this SoundClip into the container file.</param>
        public SoundClip(string name, SoundClipContainerFile parentFile, long offset):this(name, parentFile, offset, 0){}
        
        /// <summary>
        /// Creates a new SoundClip of the specified name.
        /// </summary>
        /// <param name="name">SoundClip's name.</param>
        /// <param name="parentFile">SoundClipContainerFile object that contains this SoundClip.</param>
        /// <param name="offset">Offset of this SoundClip into the container file.</param>
        /// <param name="length">Length of this SoundClip.</param>
        public SoundClip(string name, SoundClipContainerFile parentFile, long offset, long length)
        {
            _Name = name;
            _ParentSoundClipContainerFile = parentFile;
            _Offset = offset;
            // A length of 0 from the three-argument constructor means the length is not yet known
            // until a subclass sets it, as WAVClip does after loading.
            _Length = length;
            // Starts at 1 so a clip that is never loaded reports itself as complete.
            _IOPercent = 1.0;
        }
        
        /// <summary>
        /// Loads and references the data in the SoundClip.
        /// </summary>
        public virtual void LoadFileData(){}

        /// <summary>
        /// Creates a Hashtable of attributes and their string representations (such as
        /// sample rate, bit rate, ADPCM parameters, offset, length, et cetera)
        /// </summary>
        /// <returns>Hashtable of attributes.</returns>
        public Hashtable GetInfo()
        {
            // Subclass entries go in first. Hashtable.Add throws on a duplicate key, so subclasses
            // must not use the keys added below.
            Hashtable info = GetSubclassInfo();
            info.Add("Offset in file", _Offset.ToString());
            info.Add("Length", _Length.ToString() + " bytes");
            info.Add("Sample Rate", _SampleRate.ToString() + " Hz");
            info.Add("Bit Depth", _BitDepth.ToString() + "-bit");
            info.Add("Channels", _NumChannels.ToString());
            if(_LoopPoints != null)
            {
                int n = _LoopPoints.GetLength(0);
                for(int i=0; i<n; i++)
                {
                    // Loop keys count from 1 with two digits: "Loop 01", "Loop 02".
                    info.Add("Loop " + string.Format("{0:00}",i+1), "Start: " + _LoopPoints[i].Start.ToString() + " End: " + _LoopPoints[i].End.ToString());
                }
            }
            return info;
        }

        /// <summary>
        /// Creates a Hashtable of attributes and their string representations (such as
        /// sample rate, bit rate, ADPCM parameters, offset, length, et cetera).  This
        /// method is made for derived SoundClip classes, but they also should call the
        /// base GetInfo() method, too.
        /// </summary>
        /// <returns>Hashtable of attributes.</returns>
        protected virtual Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","Sound Clip Superclass");
            return info;
        }

        /// <summary>
        /// Exports the SoundClip to a file, raising a
        /// non-fatal error if anything goes wrong.
        /// </summary>
        /// <param name="outPath">Complete path to the output file.</param>
        public virtual void ExportFile(string outPath)
        {
            // Cleared first so the error fields describe only this export.
            _ErrorOccurred = false;
            _LastErrorMessage = "";
            // Stays null if the FileStream constructor throws, which tells the catch block whether
            // there is a stream to close.
            FileStream outFile = null;
            try
            {
                outFile = new FileStream(outPath, FileMode.Create, FileAccess.Write);
                // _WAVFile is null until LoadFileData succeeds. The resulting exception is caught
                // below and reported like any other.
                _WAVFile.WriteData(outFile);
                outFile.Close();
            }
            catch(Exception ex)
            {
                _ErrorOccurred = true;
                _LastErrorMessage = ex.Message;
                if(outFile != null)
                {
                    // Closing writes what is left again, which fails again on a full disk, but it still releases the file
                    try
                    {
                        outFile.Close();
                    }
                    catch(IOException)
                    {
                    }
                }
                // Errors are reported through ErrorOccurred and LastErrorMessage rather than
                // thrown to the caller.
                return;
            }
        }


        /// <summary>
        /// Exports the SoundClip to a WAV file, raising a
        /// non-fatal error if anything goes wrong. This method is
        /// suitable for starting on a new thread.
        /// </summary>
        /// <param name="outPath">Complete path to the output file.</param>
        public void ExportFileThreaded(object outPath){
            // Takes object to match ParameterizedThreadStart. The base ExportFile catches its own
            // errors, so only a wrong argument type reaches the catch below.
            try{
                this.ExportFile((string)outPath);
            }
            catch(InvalidCastException){
                throw new InvalidCastException("Passed object must be a string");
            }
        }

        /// <summary>
        /// Reports on the progress of the container-loading
        /// process.  Designed for multithreaded programming.
        /// </summary>
        /// <returns>The load progress of this SoundClip on a scale of 0 to 1.</returns>
        public double Progress()
        {
            // Other threads poll this while a load runs.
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
        
        /// <summary>
        /// Only the managed WAVFile is released. With disposing false there is nothing to free.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Null if LoadFileData was never called or failed before creating it.
                if(_WAVFile != null)
                {
                    _WAVFile.Dispose();
                }
            }
        }
    }
}
