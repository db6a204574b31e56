using System;
using System.Collections;
using System.IO;
using GarvoVo.Shared;

namespace GarvoVo.RaltaLor.CDDigitalAudio{
    /// <summary>
    /// Reads a sound collection: a 0x10-byte header, then for each clip a length and sample rate
    /// found 0x14 bytes past the end of the previous clip.
    /// </summary>
    public class SR1PCPMFFile:SoundClipContainerFile
    {
        public SR1PCPMFFile(string path):base(path){}

        public override void LoadFile()
        {
            // First, create a FileStream to read from.
            FileStream inputFile = new FileStream(_Path, FileMode.Open, FileAccess.Read);
            long offsetInInput = 0;
            long offsetInInputOfNextFile = 0;
            long inputFileSize = inputFile.Length;
            _IOPercent = 0;

            // Split the filename into its folders
            string[] folders = _Path.Split('\\');
            // full filename
            string fileNameAndExt = folders[folders.GetUpperBound(0)];
            // chop off extension
            string fileName = fileNameAndExt.LastIndexOf('.') < 0 ? fileNameAndExt : fileNameAndExt.Substring(0,fileNameAndExt.LastIndexOf('.'));

            BinaryReader inputReader = new BinaryReader(inputFile);

            try{
                // Header
                uint fileHeader = inputReader.ReadUInt32();
                if(fileHeader != 1632652614u){
                    throw new InvalidFileFormatException("The file does not have the 'FMPa' header");
                }
                // unknown
                inputReader.ReadUInt32();
                // number of files
                uint declaredFiles = inputReader.ReadUInt32();
                // each clip needs at least its 8-byte extra header after the 0x10-byte file header
                if(declaredFiles > (inputFileSize - 0x10) / 8){
                    throw new InvalidFileFormatException("The file is too short for the number of clips in its header");
                }
                int numFiles = (int)declaredFiles;
                // unknown
                inputReader.ReadUInt32();

                // Data starts at 0x10
                offsetInInput = 0x10;
                offsetInInputOfNextFile = 0x10;
                // starting to create the files now
                _SoundClips = new SoundClip[numFiles];

                for(int i=0; i<numFiles; i++){
                    // Go ahead an move 20 from the first position of the next file
                    offsetInInputOfNextFile += 0x14;
                    inputFile.Seek(offsetInInputOfNextFile, SeekOrigin.Begin);
                    // Check the extra header
                    long nextFileLength = inputReader.ReadUInt32() - 4; // -4 means ignore the first four bytes we just read
                    uint sampleRate = inputReader.ReadUInt32();
                    // The clip's data, starting with its loop header, begins right after the two
                    // fields just read.
                    offsetInInput = inputFile.Position;
                    _SoundClips[i] = new SR1PCPMFClip(fileName + string.Format("-{0:0000}",i), this, offsetInInput, nextFileLength, sampleRate);
                    offsetInInputOfNextFile = offsetInInput + nextFileLength;
                }
            }
            finally{
                // Close the input and output files
                inputReader.Close();
                inputFile.Close();
            }

            // Reached only when the whole clip table was read.
            _IOPercent = 1;
        }

        protected override Hashtable GetSubclassInfo()
        {
            Hashtable info = new Hashtable();
            info.Add("Type","Soul Reaver (PC) Sound Collection");
            return info;
        }
    }
}
