/*
 * Builds the inputs the tests use, each in a fresh temporary folder: sine-tone samples, their raw
 * PCM bytes, sound collection files, 44-byte WAV headers and whole mono 16-bit WAV files. It also
 * reads the waveform display's private fields by reflection to wait for its drawing thread and
 * inspect its state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using GarvoVo.DigitalAudio;

namespace TheSoundOfHerWings.Tests
{
    /// <summary>
    /// Writes the sound files the tests open, and waits for the waveform display's drawing thread.
    /// </summary>
    static class TestFiles
    {
        public static string NewPath(string fileName)
        {
            // A new folder per call lets tests use fixed file names, which clip names derive from,
            // without clashing.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        public static short[] Tone(int count, short amplitude)
        {
            short[] samples = new short[count];
            for (int i = 0; i < count; i++)
            {
                // One period is 50 samples, so peaks fall near i = 12 and 37 at about 0.998 of the
                // amplitude, 1996 for 2000; the cast truncates toward zero.
                samples[i] = (short)(amplitude * Math.Sin(2 * Math.PI * i / 50));
            }
            return samples;
        }

        public static byte[] Pcm(short[] samples)
        {
            byte[] bytes = new byte[samples.Length * 2];
            // Copies the shorts' raw bytes in the machine's byte order, two per sample.
            Buffer.BlockCopy(samples, 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// A Soul Reaver (PC) Sound Collection: "FMPa", an unknown word, the clip count, an unknown word,
        /// then per clip 0x14 bytes, a length word, the sample rate, loop start and end, and the PCM.
        /// </summary>
        public static string SoundCollection(params (uint Rate, uint LoopStart, uint LoopEnd, short[] Samples)[] clips)
        {
            string path = NewPath("sounds.pmf");
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[] { (byte)'F', (byte)'M', (byte)'P', (byte)'a' });
                w.Write(0u);
                // The clip count lands at byte 8, which a test overwrites.
                w.Write((uint)clips.Length);
                w.Write(0u);
                foreach (var clip in clips)
                {
                    w.Write(new byte[0x14]);
                    // The length counts the rate and both loop words plus the PCM, not itself: 60
                    // samples give 4 + 8 + 120 = 132.
                    w.Write((uint)(4 + 8 + clip.Samples.Length * 2));
                    w.Write(clip.Rate);
                    w.Write(clip.LoopStart);
                    w.Write(clip.LoopEnd);
                    w.Write(Pcm(clip.Samples));
                }
            }
            return path;
        }

        public static byte[] WavHeader(ushort channels, uint rate, ushort bits, uint dataBytes)
        {
            MemoryStream header = new MemoryStream();
            BinaryWriter w = new BinaryWriter(header);
            w.Write(new byte[] { (byte)'R', (byte)'I', (byte)'F', (byte)'F' });
            // The RIFF size is the file length minus the 8 bytes of the tag and this field.
            w.Write(dataBytes + 36);
            w.Write(new byte[] { (byte)'W', (byte)'A', (byte)'V', (byte)'E', (byte)'f', (byte)'m', (byte)'t', (byte)' ' });
            w.Write(16u);
            w.Write((ushort)1);
            w.Write(channels);
            w.Write(rate);
            // Byte rate and block align: 11025 Hz mono 16-bit gives 22050 bytes per second and 2
            // bytes per frame.
            w.Write(rate * channels * bits / 8);
            w.Write((ushort)(channels * bits / 8));
            w.Write(bits);
            w.Write(new byte[] { (byte)'d', (byte)'a', (byte)'t', (byte)'a' });
            w.Write(dataBytes);
            return header.ToArray();
        }

        public static string Wav(uint rate, short[] samples)
        {
            string path = NewPath("clip.wav");
            byte[] pcm = Pcm(samples);
            using (FileStream f = File.Create(path))
            {
                byte[] header = WavHeader(1, rate, 16, (uint)pcm.Length);
                f.Write(header, 0, header.Length);
                f.Write(pcm, 0, pcm.Length);
            }
            return path;
        }

        public static void WaitForDrawing(WaveformDisplay display)
        {
            // Joining the private drawing thread makes the drawn data final before asserting; null
            // means no drawing was started.
            Thread drawThread = (Thread)Field(display, "_DrawThread");
            if (drawThread != null)
            {
                drawThread.Join();
            }
        }

        public static object Field(WaveformDisplay display, string name)
        {
            // GetField returns null for an unknown name, so a misspelt field fails here with a
            // NullReferenceException.
            return typeof(WaveformDisplay).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(display);
        }
    }
}
