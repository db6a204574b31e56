using System;
using System.Collections;
using System.IO;
using GarvoVo.Shared;
using GarvoVo.DigitalAudio;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    /// <summary>
    /// Splits a headerless file into clips at long runs of zero bytes. Offsets and lengths are kept
    /// even to match 16-bit samples.
    /// </summary>
    public class SR1PCMonolithicAudioFile:SoundClipContainerFile
    {
        protected int _ZeroByteThreshold = 128;
        protected int _ClipLengthThreshold = 1;

        /// This is the number of channels in the file, which goes to the WAVFiles.
        protected ushort _NumChannels;
        
        /// This is the Constructor
        public SR1PCMonolithicAudioFile(string path, ushort numChannels):
            this(path, numChannels, 128, 1){}

        /// <summary>
        /// A zero run ends a clip only if it has more than zeroByteThreshold zeroes. A clip is kept
        /// only if it is longer than clipLengthThreshold bytes.
        /// </summary>
        public SR1PCMonolithicAudioFile(string path, ushort numChannels, int zeroByteThreshold, int clipLengthThreshold):base(path){
            _NumChannels = numChannels;
            _ZeroByteThreshold = zeroByteThreshold;
            _ClipLengthThreshold = clipLengthThreshold;
        }

        /// Method loads the file, should get SR1PCMonolithicAudioClips
        public override void LoadFile(){
            FileStream inputFile = new FileStream(_Path, FileMode.Open, FileAccess.Read);
            int consecutiveZeroes = 0; // Counter for the number of consecutive 0 bytes encountered
            long zeroBytesFoundAt = 0; // Position in file where the first byte of the run of zeroes was encountered
            long dataStartsAt = 0; // Position in the file where the data we want begins
            long numDataBytes = 0; // tally of number of data bytes found so far
            long inputFileSize = inputFile.Length; // Length of the input file
            _IOPercent = 0;
            ArrayList clipsFound = new ArrayList();
            bool eof = false;

            // Reads one byte per pass. Inside the switch, numDataBytes is the offset of the
            // current byte, because it only advances after the switch.
            ScanState state = ScanState.LookingForFirstClip;
            int byteRead;

            do{
                // First read a byte from the file
                byteRead = inputFile.ReadByte();

                // Check to see if we've hit the end of the file.
                if(byteRead == -1){
                    eof = true;
                }
                else{
                    switch (state)
                    {
                    case ScanState.LookingForFirstClip:
                        // Skip zeroes until we reach the first non-zero byte.
                        if(byteRead != 0){
                            // The clip data begins here.
                            dataStartsAt = numDataBytes;
                            // The first clip starts at the first non-zero byte, which may be odd.
                            // Only later starts are rounded down.
                            state = ScanState.LookingForBeginningOfZeroes;
                        }
                        break;
                    case ScanState.LookingForBeginningOfZeroes:
                        // Skip non-zeroes until we reach the first zero
                        if(byteRead == 0){
                            // The first zero is not counted, so consecutiveZeroes holds the zeroes
                            // after it.
                            consecutiveZeroes = 0;
                            zeroBytesFoundAt = numDataBytes;
                            state = ScanState.LookingForEndOfZeroes;
                        }
                        break;
                    case ScanState.LookingForEndOfZeroes:
                        // Record all the consecutive zeroes we find.
                        if(byteRead == 0){
                            consecutiveZeroes++;
                        }
                        else{
                            // The non-zero byte is handled in this same pass, while numDataBytes
                            // still points at it, so it can become the next clip's start.
                            state = ScanState.FoundZeroes;
                            // The byte that ends the zeroes is where the next clip begins
                            goto case ScanState.FoundZeroes;
                        }
                        break;
                    case ScanState.FoundZeroes:
                        // Check to see whether we found anything interesting to write out
                        if(consecutiveZeroes < _ZeroByteThreshold){
                            // Hmmmm, not a very long run of zeroes.  Keep moving.
                            consecutiveZeroes = 0;
                            // A short run stays inside the current clip, since dataStartsAt is
                            // left alone.
                            state = ScanState.LookingForBeginningOfZeroes;
                        }
                        else{
                            // Example: data starts at 0, the first zero is at 100 and 199 more
                            // zeroes follow. The length is then 300, covering bytes 0 to 299, and
                            // the next clip starts at 300.
                            long clipLength = zeroBytesFoundAt + consecutiveZeroes - dataStartsAt + 1; // we include the first zero
                            // Make sure the clip length is even
                            if((clipLength % 2) == 1)
                            {
                                clipLength++;
                            }
                            // If the clip's length is longer than our threshold, register it as an audio clip.
                            if(clipLength > _ClipLengthThreshold)
                            {
                                OffsetAndLength oal = new OffsetAndLength(dataStartsAt, clipLength);
                                clipsFound.Add(oal);
                                dataStartsAt = numDataBytes;
                                // Make sure data begins at an even offset
                                if((dataStartsAt % 2) == 1)
                                {
                                    dataStartsAt--;
                                }
                            }
                            consecutiveZeroes = 0;
                            state = ScanState.LookingForBeginningOfZeroes;
                        }
                        break;
                    }
                }

                // Update progress bar
                _IOPercent = (double)numDataBytes / (double)inputFileSize;
                numDataBytes++;
            }while(!eof);

            inputFile.Close();

            // The data ran to the end of the file, so the clip ends at the file size, rounded up
            // to even.
            if(state == ScanState.LookingForBeginningOfZeroes){
                // There was a clip at the end of the file but we never detected the zeroes
                // at the end of the clip.  We still consider this the end of a clip, so we'll
                // just fudge the values.
                consecutiveZeroes = 0;
                zeroBytesFoundAt = inputFileSize;
                // Make sure Zero Bytes starts at an even offset
                if((zeroBytesFoundAt % 2) == 1){
                    zeroBytesFoundAt++;
                }

                state = ScanState.LookingForEndOfZeroes;
            }

            // The file ended inside a zero run, so the trailing zeroes are left out of the last
            // clip. An all-zero or empty file stays in LookingForFirstClip and gives no clips.
            if(state == ScanState.LookingForEndOfZeroes){
                // There was a clip at the end of the file.  Add it.
                long clipLength = zeroBytesFoundAt - dataStartsAt;
                if(clipLength > _ClipLengthThreshold){
                    OffsetAndLength oal = new OffsetAndLength(dataStartsAt, clipLength);
                    clipsFound.Add(oal);
                }
            }

            // Split the filename into its folders
            string[] folders = _Path.Split('\\');
            // full filename
            string fileNameAndExt = folders[folders.GetUpperBound(0)];
            // chop off extension
            string fileName = fileNameAndExt.LastIndexOf('.') < 0 ? fileNameAndExt : fileNameAndExt.Substring(0,fileNameAndExt.LastIndexOf('.'));

            _SoundClips = new SoundClip[clipsFound.Count];
            int j=0;
            foreach(OffsetAndLength oal in clipsFound)
            {
                // Names are the file name plus a four-digit index, such as "-0000".
                _SoundClips[j] = new SR1PCMonolithicAudioClip(fileName + string.Format("-{0:0000}",j), this, oal.Offset, oal.Length, _NumChannels);
                j++;
            }

            _IOPercent = 1;
        }

        protected override Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","Soul Reaver (PC) Monolithic Sound Clip Collection");
            return info;
        }

        protected enum ScanState {LookingForFirstClip = 0, LookingForBeginningOfZeroes=1, LookingForEndOfZeroes=2, FoundZeroes=3};
    }
}
