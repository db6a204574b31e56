/*
 * Drives the main form: opening a collection and selecting a clip fills the details, a bad WAV
 * fails with its message and leaves the list empty before a good file opens, a saved colour scheme
 * reaches the display, and an export with loop text writes both files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarvoVo.DigitalAudio;
using Xunit;

namespace TheSoundOfHerWings.Tests
{
    public class frmMainTests
    {
        static T Find<T>(Control form, string name) where T : Control
        {
            // Searches child controls at every depth and takes the first match; a missing name
            // throws IndexOutOfRangeException on the empty array.
            return (T)form.Controls.Find(name, true)[0];
        }

        static string TwoClipCollection()
        {
            // The second clip has 600 samples, 1200 bytes, at 11025 Hz with a loop from 10 to 90.
            return TestFiles.SoundCollection((22050, 0, 0, TestFiles.Tone(3000, 2000)), (11025, 10, 90, TestFiles.Tone(600, 1000)));
        }

        [Fact]
        public void OpeningASoundCollectionListsItsClipsAndShowsTheSelectedOnesDetails()
        {
            using (frmMain form = new frmMain())
            {
                // Filter index 1 opens the file as a sound collection.
                form.OpenFile(TwoClipCollection(), 1);
                ListBox clips = Find<ListBox>(form, "lstClips");
                clips.SelectedIndex = 1;
                TestFiles.WaitForDrawing(Find<WaveformDisplay>(form, "wfdDisplay"));

                Assert.Equal(2, clips.Items.Count);
                Assert.EndsWith("sounds-0001", (string)clips.Items[1]);
                string details = Find<TextBox>(form, "txtDetails").Text;
                // The type line comes from the file's info, the rate and loop lines from the
                // selected clip's.
                Assert.Contains("Type: Soul Reaver (PC) Sound Collection", details);
                Assert.Contains("Sample Rate: 11025 Hz", details);
                Assert.Contains("Loop 01: Start: 10 End: 90", details);
            }
        }

        [Fact]
        public void OpeningAFileThatIsNotARiffWavEndsInItsMessageAndAGoodWavOpensAfterIt()
        {
            using (frmMain form = new frmMain())
            {
                string junk = TestFiles.NewPath("junk.wav");
                File.WriteAllBytes(junk, new byte[] { (byte)'J', (byte)'U', (byte)'N', (byte)'K' }.Concat(new byte[60]).ToArray());

                // Index 4 reads the file as WAV; the header's error message surfaces unchanged and
                // the list stays empty.
                Exception error = Assert.ThrowsAny<Exception>(() => form.OpenFile(junk, 4));
                Assert.Equal("Data format unrecognized. Stream does not begin with 'RIFF' header.", error.Message);
                Assert.Empty(Find<ListBox>(form, "lstClips").Items);

                // The same form then opens a good file, so a failed open does not block the next
                // one.
                form.OpenFile(TestFiles.Wav(8000, TestFiles.Tone(100, 3000)), 4);
                TestFiles.WaitForDrawing(Find<WaveformDisplay>(form, "wfdDisplay"));
                Assert.EndsWith("clip", (string)Assert.Single(Find<ListBox>(form, "lstClips").Items));
            }
        }

        [Fact]
        public void SavingAnotherColourSchemeInPreferencesRecoloursTheDisplay()
        {
            using (frmMain form = new frmMain())
            {
                frmPreferences preferences = form.Preferences;
                preferences.Show();
                Find<ComboBox>(preferences, "ddColourScheme").SelectedItem = "Blood Red";
                Find<Button>(preferences, "btnSave").PerformClick();
                Assert.Equal(frmPreferences.PrefsResult.Save, preferences.Result);
                // The test calls ApplyPreferences itself, as mnuToolsPreferences_Click does after
                // a saved dialog.
                form.ApplyPreferences();

                WaveformDisplay display = Find<WaveformDisplay>(form, "wfdDisplay");
                TestFiles.WaitForDrawing(display);
                Assert.Equal(Color.FromArgb(unchecked((int)0xA0600000)), display.WaveformColour);
                Assert.Equal(Color.FromArgb(unchecked((int)0x80800000)), display.CursorColour);
            }
        }

        [Fact]
        public void ExportingWithLoopDataAsTextWritesTheWavAndTheLoopPoints()
        {
            using (frmMain form = new frmMain())
            {
                // Set before exporting, since ExportClip reads the preference when called.
                form.Preferences.ExportLoopDataAsText = true;
                form.OpenFile(TwoClipCollection(), 1);
                TestFiles.WaitForDrawing(Find<WaveformDisplay>(form, "wfdDisplay"));
                string wavPath = TestFiles.NewPath("exported.wav");

                form.ExportClip(form.SoundFile.SoundClips[1], wavPath);

                // A 44-byte header plus 600 samples of 2 bytes.
                Assert.Equal(44 + 1200, new FileInfo(wavPath).Length);
                // One loop point gives one line.
                Assert.Equal(new[] { "Start: 10 End: 90" }, File.ReadAllLines(Path.ChangeExtension(wavPath, ".txt")));
            }
        }
    }
}
