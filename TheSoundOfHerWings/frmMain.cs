/*
 * Opens a sound container file of the kind picked in the Open dialog, lists its clips, shows the
 * file's and the selected clip's info, draws that clip's waveform and exports clips to WAV.
 * OpenFile builds and loads the container and fills the list, and selecting the first entry runs
 * lstClips_SelectedIndexChanged, which fills the details box and hands the clip's temporary WAV
 * file to the display. The preferences form is built once; ApplyPreferences copies its values to
 * the display at start-up and after each saved dialog. The form owns the loaded container and
 * disposes it when another is opened or the form closes.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using GarvoVo.DigitalAudio;
using GarvoVo.RaltaLor.CDDigitalAudio;
using GarvoVo.Shared;

namespace TheSoundOfHerWings
{
    public class frmMain : Form
    {
        /// <summary>
        /// The loaded container; null before the first open and after a failed one, since OpenFile
        /// clears it before building the next.
        /// </summary>
        protected SoundClipContainerFile _SoundFile;
        /// <summary>
        /// One preferences form for the window's lifetime, shown again on each Preferences click so
        /// its values and Result persist between uses.
        /// </summary>
        protected frmPreferences _Preferences;
        private MenuStrip mnuMain;
        private ToolStripMenuItem mnuFile;
        private ToolStripMenuItem mnuFileOpen;
        private ToolStripMenuItem mnuFileExportClip;
        private ToolStripMenuItem mnuTools;
        private ToolStripMenuItem mnuToolsPreferences;
        private ListBox lstClips;
        private TextBox txtDetails;
        private WaveformDisplay wfdDisplay;


        public SoundClipContainerFile SoundFile
        {
            get
            {
                return this._SoundFile;
            }
        }

        public frmPreferences Preferences
        {
            get
            {
                return this._Preferences;
            }
        }

        public frmMain()
        {
            // The controls must exist before ApplyPreferences sets the waveform display's colours
            // and modes.
            this.InitializeComponent();
            this._Preferences = new frmPreferences();
            this.ApplyPreferences();
        }

        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog dlgOpen = new OpenFileDialog();
            // Each entry's one-based position is passed to OpenFile, so this order must match its
            // switch; the first three match any file name, so the chosen entry, not the extension,
            // decides how the file is read.
            dlgOpen.Filter = "Soul Reaver (PC) Sound Collection|*.*"
                + "|Soul Reaver (PC) Monolithic Sound Clip Collection (Mono)|*.*"
                + "|Soul Reaver (PC) Monolithic Sound Clip Collection (Stereo)|*.*"
                + "|RIFF WAV File (*.wav)|*.wav";
            if (dlgOpen.ShowDialog(this) == DialogResult.OK)
            {
                // Any failure while opening, including a clip error that OpenFile turns into an
                // exception, ends in a message box; the list was already cleared, so no clips of
                // the old file stay listed.
                try
                {
                    this.OpenFile(dlgOpen.FileName, dlgOpen.FilterIndex);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Open", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        private void mnuFileExportClip_Click(object sender, EventArgs e)
        {
            if (this.lstClips.SelectedIndex == -1)
            {
                return;
            }
            // List positions match SoundClips positions because OpenFile adds the names in that
            // order.
            SoundClip clip = this._SoundFile.SoundClips[this.lstClips.SelectedIndex];
            SaveFileDialog dlgExport = new SaveFileDialog();
            dlgExport.Filter = "RIFF WAV File (*.wav)|*.wav";
            if (dlgExport.ShowDialog(this) == DialogResult.OK)
            {
                this.ExportClip(clip, dlgExport.FileName);
                // Export failures are recorded on the clip rather than thrown, so the result is
                // read after the call.
                if (clip.ErrorOccurred)
                {
                    MessageBox.Show(clip.LastErrorMessage, "Export Clip", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        private void mnuToolsPreferences_Click(object sender, EventArgs e)
        {
            this._Preferences.ShowDialog(this);
            // Mono enables the owner again only when a dialog closes, and frmPreferences hides itself
            this.Enabled = true;
            // Only a saved dialog changes the display; any other result keeps the current
            // settings.
            if (this._Preferences.Result == frmPreferences.PrefsResult.Save)
            {
                this.ApplyPreferences();
            }
        }

        private void lstClips_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lstClips.SelectedIndex == -1)
            {
                return;
            }
            SoundClip clip = this._SoundFile.SoundClips[this.lstClips.SelectedIndex];

            StringBuilder details = new StringBuilder();
            // The file's entries come before the clip's, one "Key: Value" line each; a Hashtable
            // keeps no insertion order, so lines within each group have no fixed order.
            foreach (Hashtable info in new Hashtable[] { this._SoundFile.GetInfo(), clip.GetInfo() })
            {
                foreach (DictionaryEntry entry in info)
                {
                    details.AppendLine(entry.Key + ": " + entry.Value);
                }
            }
            this.txtDetails.Text = details.ToString();

            // The display reads the clip's temporary WAV file itself, starting HeaderLength bytes
            // in and reading SubChunk2Size bytes of samples.
            this.wfdDisplay.SetStream(clip.WAVFile.TempFilePath, (int)clip.SampleRate, clip.BitDepth, clip.WAVFile.HeaderLength, clip.WAVFile.SubChunk2Size);
        }

        private void wfdDisplay_WaveformClicked(object sender, EventArgs e)
        {
            // The cursor is kept as a fraction of the width: a click at X 141 on a 564-pixel
            // display gives 0.25. The float cast stops integer division from truncating it to
            // zero.
            this.wfdDisplay.CursorPosition = (float)this.wfdDisplay.LastClickPosition.X / this.wfdDisplay.Width;
            this.wfdDisplay.Invalidate();
        }

        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (this._SoundFile != null)
            {
                this._SoundFile.Dispose();
            }
        }

        /// <summary>
        /// Opens a sound file as the container kind of the given entry of the Open
        /// dialog's filter, and lists its clips.
        /// </summary>
        /// <param name="path">Path to the sound file.</param>
        /// <param name="filterIndex">The one-based filter entry that names the container kind.</param>
        public void OpenFile(string path, int filterIndex)
        {
            // The old container is disposed and dropped first, so if building the new one throws,
            // the form holds no disposed object.
            if (this._SoundFile != null)
            {
                this._SoundFile.Dispose();
                this._SoundFile = null;
            }
            this.lstClips.Items.Clear();
            this.txtDetails.Text = "";

            SoundClipContainerFile soundFile;
            // Entry 1 is the sound collection, entries 2 and 3 the monolithic kind given 1 or 2,
            // and entry 4 or any other index a plain WAV file.
            switch (filterIndex)
            {
                case 1:
                    soundFile = new SR1PCPMFFile(path);
                    break;
                case 2:
                    soundFile = new SR1PCMonolithicAudioFile(path, 1);
                    break;
                case 3:
                    soundFile = new SR1PCMonolithicAudioFile(path, 2);
                    break;
                default:
                    soundFile = new WAVContainer(path);
                    break;
            }
            // Header first, clip data second, the same order the tests use.
            soundFile.LoadFile();
            soundFile.LoadClipData();
            // Clips report load failures through ErrorOccurred instead of throwing, so the first
            // failed clip becomes an exception, after the new container is disposed so nothing
            // stays open.
            foreach (SoundClip clip in soundFile.SoundClips)
            {
                if (clip.ErrorOccurred)
                {
                    soundFile.Dispose();
                    throw new InvalidFileFormatException(clip.LastErrorMessage);
                }
            }
            this._SoundFile = soundFile;

            foreach (SoundClip clip in soundFile.SoundClips)
            {
                this.lstClips.Items.Add(clip.Name);
            }
            // Selecting the first clip fills the details and the waveform; an empty container
            // leaves nothing selected.
            if (this.lstClips.Items.Count > 0)
            {
                this.lstClips.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Exports a clip to a WAV file and, when the preferences ask for it, its loop
        /// points to a text file of the same name beside it.
        /// </summary>
        /// <param name="clip">The clip to export.</param>
        /// <param name="path">Complete path to the WAV file.</param>
        public void ExportClip(SoundClip clip, string path)
        {
            clip.ExportFile(path);
            // The text file is written only when the WAV export worked, the preference is on and
            // the clip has loops, which are null for clips without any. Exporting to exported.wav
            // writes exported.txt with one "Start: 10 End: 90" line per loop.
            if (!clip.ErrorOccurred && this._Preferences.ExportLoopDataAsText && clip.LoopPoints != null)
            {
                StreamWriter loopFile = new StreamWriter(Path.ChangeExtension(path, ".txt"));
                foreach (LoopPoint loopPoint in clip.LoopPoints)
                {
                    loopFile.WriteLine("Start: " + loopPoint.Start.ToString() + " End: " + loopPoint.End.ToString());
                }
                loopFile.Close();
            }
        }

        /// <summary>
        /// Gives the waveform display the values of the preferences.
        /// </summary>
        public void ApplyPreferences()
        {
            // The preferences hold colours as ARGB integers. The redraw comes last so the image is
            // drawn once with every new setting.
            this.wfdDisplay.DrawWaveform = this._Preferences.DrawWaveform;
            this.wfdDisplay.UseGradientDrawMode = this._Preferences.UseGradientDrawMode;
            this.wfdDisplay.BackgroundColour = Color.FromArgb(this._Preferences.WFBackgroundColour);
            this.wfdDisplay.GridColour = Color.FromArgb(this._Preferences.WFGridColour);
            this.wfdDisplay.XAxisColour = Color.FromArgb(this._Preferences.WFXAxisColour);
            this.wfdDisplay.WaveformColour = Color.FromArgb(this._Preferences.WFWaveformColour);
            this.wfdDisplay.WaveformMedianColour = Color.FromArgb(this._Preferences.WFWaveformMedianColour);
            this.wfdDisplay.CursorColour = Color.FromArgb(this._Preferences.WFCursorColour);
            this.wfdDisplay.RedrawWaveformImage();
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExportClip = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsPreferences = new System.Windows.Forms.ToolStripMenuItem();
            this.lstClips = new System.Windows.Forms.ListBox();
            this.txtDetails = new System.Windows.Forms.TextBox();
            this.wfdDisplay = new GarvoVo.DigitalAudio.WaveformDisplay();
            this.mnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuTools});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(784, 24);
            this.mnuMain.TabIndex = 0;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileOpen,
            this.mnuFileExportClip});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuFileOpen
            // 
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.mnuFileOpen.Text = "&Open...";
            this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuFileExportClip
            // 
            this.mnuFileExportClip.Name = "mnuFileExportClip";
            this.mnuFileExportClip.Text = "&Export Clip...";
            this.mnuFileExportClip.Click += new System.EventHandler(this.mnuFileExportClip_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolsPreferences});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Text = "&Tools";
            // 
            // mnuToolsPreferences
            // 
            this.mnuToolsPreferences.Name = "mnuToolsPreferences";
            this.mnuToolsPreferences.Text = "&Preferences...";
            this.mnuToolsPreferences.Click += new System.EventHandler(this.mnuToolsPreferences_Click);
            // 
            // lstClips
            // 
            this.lstClips.Dock = System.Windows.Forms.DockStyle.Left;
            this.lstClips.Location = new System.Drawing.Point(0, 24);
            this.lstClips.Name = "lstClips";
            this.lstClips.Size = new System.Drawing.Size(220, 537);
            this.lstClips.TabIndex = 1;
            this.lstClips.SelectedIndexChanged += new System.EventHandler(this.lstClips_SelectedIndexChanged);
            // 
            // txtDetails
            // 
            this.txtDetails.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtDetails.Location = new System.Drawing.Point(220, 24);
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetails.Size = new System.Drawing.Size(564, 200);
            this.txtDetails.TabIndex = 2;
            // 
            // wfdDisplay
            // 
            this.wfdDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wfdDisplay.Location = new System.Drawing.Point(220, 224);
            this.wfdDisplay.Name = "wfdDisplay";
            this.wfdDisplay.Size = new System.Drawing.Size(564, 337);
            this.wfdDisplay.TabIndex = 3;
            this.wfdDisplay.WaveformClicked += new GarvoVo.DigitalAudio.WaveformDisplay.WaveformClickedDelegate(this.wfdDisplay_WaveformClicked);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 561);
            this.Controls.Add(this.wfdDisplay);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.lstClips);
            this.Controls.Add(this.mnuMain);
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmMain";
            this.Text = "The Sound of Her Wings";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmMain_FormClosed);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
