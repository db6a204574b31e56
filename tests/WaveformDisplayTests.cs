/*
 * Checks the waveform display: streams longer or shorter than its data array still show the tone's
 * peaks, a new stream replaces the old, a zero-height control draws nothing until it grows,
 * repeated paints release the previous picture, and disposal stops its timer.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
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
            // With amplitude 10000, the lowest point[0] must lie in -10000 to -9500 and the
            // highest point[2] in 9500 to 10000.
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
                // The louder second tone can reach 7600 only if the first stream's data was
                // replaced.
                ShowsTone(display, 5000, 8000);
            }
        }

        [Fact]
        public void ShrinkingToNoAreaDrawsNothingUntilItGrowsAndPaintsAndRedrawsKeepOneTimerAndReleaseTheLastPicture()
        {
            WaveformDisplay display = new WaveformDisplay();
            ShowsTone(display, 5000, 3000);
            Timer timer = (Timer)TestFiles.Field(display, "_Timer");

            display.Height = 0;
            TestFiles.WaitForDrawing(display);
            Assert.False(display.IsDrawing);
            display.Height = 80;
            TestFiles.WaitForDrawing(display);
            Assert.Equal(80, ((Bitmap)TestFiles.Field(display, "_WaveformImage")).Height);
            // Resizing must reuse the same timer rather than add one.
            Assert.Same(timer, TestFiles.Field(display, "_Timer"));

            MethodInfo onPaint = typeof(WaveformDisplay).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance);
            onPaint.Invoke(display, new object[] { null });
            Image firstPicture = ((PictureBox)display.Controls[0]).Image;
            onPaint.Invoke(display, new object[] { null });
            // The second paint released the first picture, and a disposed image throws
            // ArgumentException on Width.
            Assert.Throws<ArgumentException>(() => firstPicture.Width);

            display.Dispose();
            // Disposing the display stops its timer.
            Assert.False(timer.Enabled);
        }
    }
}
