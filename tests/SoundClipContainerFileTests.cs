/*
 * Checks each container kind against files written by TestFiles: the sound collection splits into
 * clips with their rates, loops and exported PCM and refuses a bad header or clip count, the
 * monolithic file splits at long runs of zero bytes, a WAV file round-trips byte for byte, and WAV
 * headers that are not RIFF or not 16-bit are refused.
 */
using System.IO;
using System.Linq;
using GarvoVo.DigitalAudio;
using GarvoVo.RaltaLor.CDDigitalAudio;
using GarvoVo.Shared;
using Xunit;

namespace TheSoundOfHerWings.Tests
{
    public class SoundClipContainerFileTests
    {
        [Fact]
        public void SoundCollectionSplitsIntoClipsWithRatesAndLoopsAndExportsTheirPcm()
        {
            short[] second = TestFiles.Tone(60, 1000);
            // The first clip's loop of 0 to 0 comes back as no loop points at all; the second
            // loops from 10 to 90.
            string path = TestFiles.SoundCollection((22050, 0, 0, TestFiles.Tone(100, 2000)), (11025, 10, 90, second));

            using (SR1PCPMFFile file = new SR1PCPMFFile(path))
            {
                file.LoadFile();
                file.LoadClipData();

                Assert.Equal(2, file.SoundClips.Length);
                Assert.Equal(new uint[] { 22050, 11025 }, file.SoundClips.Select(c => c.SampleRate));
                Assert.Null(file.SoundClips[0].LoopPoints);
                LoopPoint loop = Assert.Single(file.SoundClips[1].LoopPoints);
                Assert.Equal(10, loop.Start);
                Assert.Equal(90, loop.End);

                string outPath = TestFiles.NewPath("out.wav");
                file.SoundClips[1].ExportFile(outPath);
                Assert.False(file.SoundClips[1].ErrorOccurred);
                byte[] exported = File.ReadAllBytes(outPath);
                // 60 mono 16-bit samples give a 44-byte header announcing 120 data bytes, followed
                // by the samples unchanged.
                Assert.Equal(TestFiles.WavHeader(1, 11025, 16, 120), exported.Take(44));
                Assert.Equal(TestFiles.Pcm(second), exported.Skip(44));
            }
        }

        [Fact]
        public void SoundCollectionWithoutHeaderOrWithTooManyClipsIsRejected()
        {
            string noHeader = TestFiles.NewPath("riff.pmf");
            File.WriteAllBytes(noHeader, TestFiles.WavHeader(1, 22050, 16, 0));
            // A file starting with a RIFF header instead of the collection's own tag is refused on
            // load.
            Assert.Throws<InvalidFileFormatException>(() => new SR1PCPMFFile(noHeader).LoadFile());

            string tooMany = TestFiles.SoundCollection((22050, 0, 0, TestFiles.Tone(10, 100)));
            using (FileStream f = new FileStream(tooMany, FileMode.Open))
            {
                // Byte 8 holds the clip count; writing 1000 little-endian into a file with one
                // clip makes the count disagree with its contents.
                f.Seek(8, SeekOrigin.Begin);
                f.Write(new byte[] { 0xE8, 0x03, 0, 0 }, 0, 4);
            }
            Assert.Throws<InvalidFileFormatException>(() => new SR1PCPMFFile(tooMany).LoadFile());
        }

        [Fact]
        public void MonolithicFileSplitsAtLongRunsOfZeroesOnlyAndItsLastClipEndsAtItsZeroesOrTheFileEnd()
        {
            byte[] sound = Enumerable.Repeat((byte)0x11, 300).ToArray();
            foreach (int trailingZeroes in new[] { 200, 0 })
            {
                // 300 sound bytes, 200 zeroes, 200 sound, 100 zeroes, 200 sound, then 200 or no
                // trailing zeroes. Only the 200-byte run splits, so clip 0 spans bytes 0 to 499
                // with that run, and clip 1 spans 500 to 999 whether it ends at trailing zeroes or
                // the file end.
                byte[] data = sound
                    .Concat(new byte[200])
                    .Concat(sound.Take(200)).Concat(new byte[100]).Concat(sound.Take(200))
                    .Concat(new byte[trailingZeroes]).ToArray();
                // Both names give a clip name ending in monolithic-0001, so the extension is
                // dropped.
                string path = TestFiles.NewPath(trailingZeroes > 0 ? "monolithic.raw" : "monolithic");
                File.WriteAllBytes(path, data);

                using (SR1PCMonolithicAudioFile file = new SR1PCMonolithicAudioFile(path, 1))
                {
                    file.LoadFile();
                    file.LoadClipData();

                    Assert.Equal(new long[] { 0, 500 }, file.SoundClips.Select(c => c.Offset));
                    Assert.Equal(new long[] { 500, 500 }, file.SoundClips.Select(c => c.Length));
                    Assert.EndsWith("monolithic-0001", file.SoundClips[1].Name);
                    // The clip's temporary WAV holds exactly bytes 500 to 999 after its 44-byte
                    // header.
                    Assert.Equal(data.Skip(500).Take(500), File.ReadAllBytes(file.SoundClips[1].WAVFile.TempFilePath).Skip(44));
                }
            }
        }

        [Fact]
        public void WavFilePassesThroughUnchanged()
        {
            string path = TestFiles.Wav(8000, TestFiles.Tone(100, 3000));

            using (WAVContainer file = new WAVContainer(path))
            {
                file.LoadFile();
                file.LoadClipData();
                string outPath = TestFiles.NewPath("out.wav");
                file.SoundClips[0].ExportFile(outPath);

                Assert.Equal(8000u, file.SoundClips[0].SampleRate);
                // The export must equal the source byte for byte, header included.
                Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(outPath));
            }
        }

        [Fact]
        public void WavHeaderThatIsNotRiffOr16BitIsRejected()
        {
            // 44 zero bytes lack the RIFF tag; the second header is RIFF but 24-bit.
            Assert.Throws<InvalidFileFormatException>(() => WAVFile.FromStreamHeaderOnly(new MemoryStream(new byte[44])));
            Assert.Throws<InvalidFileFormatException>(() => WAVFile.FromStreamHeaderOnly(new MemoryStream(TestFiles.WavHeader(1, 22050, 24, 300))));
        }
    }
}
