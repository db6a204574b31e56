using System.Linq;
using GarvoVo.DigitalAudio;
using Xunit;

namespace TheSoundOfHerWings.Tests
{
    public class WaveformDisplayTests
    {
        static void ShowsTone(WaveformDisplay display, int samples, short amplitude)
        {
            string path = TestFiles.Wav(22050, TestFiles.Tone(samples, amplitude));
            display.SetStream(path, 22050, 16, 44, samples * 2);
            TestFiles.WaitForDrawing(display);

            short[][] data = (short[][])TestFiles.Field(display, "_WaveformData");
            Assert.InRange(data.Min(point => point[0]), -amplitude, -amplitude * 95 / 100);
            Assert.InRange(data.Max(point => point[2]), amplitude * 95 / 100, amplitude);
        }

        [Fact]
        public void SixteenBitStreamLongerThanTheDataArrayIsDownSampled()
        {
            using (WaveformDisplay display = new WaveformDisplay())
            {
                ShowsTone(display, 30000, 10000);
            }
        }

        [Fact]
        public void SixteenBitStreamShorterThanTheDataArrayIsUpSampledAndASecondStreamReplacesIt()
        {
            using (WaveformDisplay display = new WaveformDisplay())
            {
                ShowsTone(display, 5000, 3000);
                ShowsTone(display, 5000, 8000);
            }
        }
    }
}
