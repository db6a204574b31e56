/*
 * Shows and edits the program's display, colour, playback and export preferences in a tabbed form.
 * A caller sets the public properties and then shows the form, and its Load handler copies the
 * backing fields into the controls through SettingsToUI. Save runs UIToSettings, which parses and
 * checks each entry and writes it back to its field. Picking a preset from the colour-scheme list
 * only rewrites the colour text boxes. Either button hides the form rather than closing it and
 * records Result, so the caller reads Result and the properties afterwards, while a rejected entry
 * keeps the form open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarvoVo.Shared;
using GarvoVo.RaltaLor.CDDigitalAudio;

namespace TheSoundOfHerWings
{
    /// <summary>
    /// Each preference is held twice: once in a protected field exposed by a property, and once in
    /// a control on one of four tabs. The two copies are synced only at Load (fields to controls)
    /// and on Save (controls to fields), so edits in the controls are not seen by property readers
    /// until Save runs.
    /// </summary>
    public class frmPreferences : Form
    {
        /// <summary>
        /// Outcome of the last button press. Discard has the value 0, so a new form reports Discard
        /// until Save succeeds.
        /// </summary>
        public enum PrefsResult
        {
            Discard,
            Save
        };

        /// <summary>
        /// One named preset holding the six colours shown on the Colours tab. They are stored in
        /// the same 32-bit form as the WF* fields and written to the text boxes with the same X8
        /// format.
        /// </summary>
        protected struct ColourScheme
        {
            public string Name;

            public int BackgroundColour;
            public int GridColour;
            public int XAxisColour;
            public int WaveformColour;
            public int WaveformMedianColour;
            public int CursorColour;
        }

        /// <summary>
        /// Filled by SetupColourSchemes. Its order matches the combo box items one for one, so the
        /// combo's SelectedIndex is used directly as an index into this array.
        /// </summary>
        protected ColourScheme[] _PresetSchemes;

        /// <summary>
        /// Stays at its default (Discard) until a button handler sets it.
        /// </summary>
        protected PrefsResult _Result;

        /// <summary>
        /// These are the defaults used when the caller sets nothing. The six colour defaults equal
        /// the "Purple/Violet (Default)" preset, so picking that preset restores them.
        /// </summary>
        protected bool _DrawWaveform = true;
        protected bool _UseGradientDrawMode = true;
        /// <summary>
        /// unchecked is needed because hex literals above 0x7FFFFFFF are uint in C#. The cast keeps
        /// the bit pattern, so 0xFF808080 is stored as the negative int -8355712.
        /// </summary>
        protected int _WFBackgroundColour = unchecked((int)0xFF808080);
        protected int _WFGridColour = unchecked((int)0x80404040);
        protected int _WFXAxisColour = unchecked((int)0x40DCDCDC);
        protected int _WFWaveformColour = unchecked((int)0xA06400FF);
        protected int _WFWaveformMedianColour = unchecked((int)0xBEFF18FF);
        protected int _WFCursorColour = unchecked((int)0x801818FF);
        /// <summary>
        /// Must be at least 1, because UIToSettings replaces 0 with 1 on save.
        /// </summary>
        protected int _LoopIterations = 1;
        protected bool _ExportLoopDataAsText = false;
        private IContainer components;
        private TextBox txtFeatures;
        private CheckBox cbUseGradientDraw;
        private CheckBox cbDrawWaveform;
        private TextBox txtDisplay;
        private Label lblColourScheme;
        private ComboBox ddColourScheme;
        private Button btnSave;
        private Button btnDiscard;
        private Label lblWFBackgroundColour;
        private TextBox txtWFBackgroundColour;
        private TextBox txtWFGridColour;
        private Label lblWFGridColour;
        private TextBox txtWFXAxisColour;
        private Label lblWFXAxisColour;
        private TextBox txtWFWaveformMedianColour;
        private Label lblWFWaveformMedianColour;
        private TextBox txtWFWaveformColour;
        private Label lblWFWaveformColour;
        private TextBox txtWFCursorColour;
        private Label lblWFCursorColour;
        private TabControl tcPrefs;
        private TabPage tpDisplayFeatures;
        private TabPage tpColours;
        private TabPage tpPlayback;
        private TabPage tpExport;
        private TextBox txtPlayback;
        private TextBox txtExport;
        private Label lblLoopIterations;
        private TextBox txtLoopIterations;
        private CheckBox cbExportLoopData;


        /// <summary>
        /// Read this after the form hides. Only a Save that gets past every validator sets it to
        /// Save, and a rejected entry leaves the previous value in place.
        /// </summary>
        public PrefsResult Result
        {
            get
            {
                return this._Result;
            }
        }

        /// <summary>
        /// The setters only write the field. Load is raised before the form is first displayed and
        /// copies the fields to the controls at that point, so values set after that do not by
        /// themselves reach the controls.
        /// </summary>
        public bool DrawWaveform
        {
            get
            {
                return this._DrawWaveform;
            }
            set
            {
                this._DrawWaveform = value;
            }
        }

        public bool UseGradientDrawMode
        {
            get
            {
                return this._UseGradientDrawMode;
            }
            set
            {
                this._UseGradientDrawMode = value;
            }
        }

        /// <summary>
        /// The colour properties carry the raw 32-bit value. The form never splits it into parts;
        /// it only formats and parses it as eight hex digits.
        /// </summary>
        public int WFBackgroundColour
        {
            get
            {
                return this._WFBackgroundColour;
            }
            set
            {
                this._WFBackgroundColour = value;
            }
        }

        public int WFGridColour
        {
            get
            {
                return this._WFGridColour;
            }
            set
            {
                this._WFGridColour = value;
            }
        }

        public int WFXAxisColour
        {
            get
            {
                return this._WFXAxisColour;
            }
            set
            {
                this._WFXAxisColour = value;
            }
        }

        public int WFWaveformColour
        {
            get
            {
                return this._WFWaveformColour;
            }
            set
            {
                this._WFWaveformColour = value;
            }
        }

        public int WFWaveformMedianColour
        {
            get
            {
                return this._WFWaveformMedianColour;
            }
            set
            {
                this._WFWaveformMedianColour = value;
            }
        }

        public int WFCursorColour
        {
            get
            {
                return this._WFCursorColour;
            }
            set
            {
                this._WFCursorColour = value;
            }
        }

        /// <summary>
        /// Counts from 1. Saved values come through ValidateDecNum and the zero check in
        /// UIToSettings, so they lie in 1..65535.
        /// </summary>
        public int LoopIterations
        {
            get
            {
                return this._LoopIterations;
            }
            set
            {
                this._LoopIterations = value;
            }
        }

        public bool ExportLoopDataAsText
        {
            get
            {
                return this._ExportLoopDataAsText;
            }
            set
            {
                this._ExportLoopDataAsText = value;
            }
        }

        /// <summary>
        /// InitializeComponent must run first because SetupColourSchemes fills ddColourScheme,
        /// which InitializeComponent creates.
        /// </summary>
        public frmPreferences()
        {
            this.InitializeComponent();
            this.SetupColourSchemes();
        }

        /// <summary>
        /// Copies the current fields into the controls, so the tabs open showing whatever the
        /// caller set through the properties, or else the defaults.
        /// </summary>
        private void frmPreferences_Load(object sender, EventArgs e)
        {
            this.SettingsToUI();
        }

        /// <summary>
        /// Validation problems arrive as InvalidParameterValueException after the validator has
        /// already shown its message and restored the bad box. The handler therefore swallows the
        /// exception and leaves the form open with Result unchanged, so the user can correct the
        /// entry and press Save again.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                this.UIToSettings();
                this._Result = PrefsResult.Save;
                // Hiding instead of closing keeps the form and its fields alive for the caller to
                // read.
                this.Hide();
            }
            catch (InvalidParameterValueException)
            {

            }
        }

        /// <summary>
        /// Nothing is copied from the controls, so the properties keep their values. If the same
        /// instance is shown again, Load is not raised again, so the controls still show the
        /// discarded text.
        /// </summary>
        private void btnDiscard_Click(object sender, EventArgs e)
        {
            this._Result = PrefsResult.Discard;
            this.Hide();
        }





        /// <summary>
        /// Each colour goes through {0:X8}, which gives eight uppercase hex digits with leading
        /// zeros. A negative int prints its two's-complement bits: -8355712 becomes FF808080, which
        /// ValidateHexNum parses back to the same value.
        /// </summary>
        protected void SettingsToUI()
        {
            this.cbDrawWaveform.Checked = this._DrawWaveform;
            this.cbUseGradientDraw.Checked = this._UseGradientDrawMode;
            this.txtWFBackgroundColour.Text = string.Format("{0:X8}", this._WFBackgroundColour);
            this.txtWFGridColour.Text = string.Format("{0:X8}", this._WFGridColour);
            this.txtWFXAxisColour.Text = string.Format("{0:X8}", this._WFXAxisColour);
            this.txtWFWaveformColour.Text = string.Format("{0:X8}", this._WFWaveformColour);
            this.txtWFWaveformMedianColour.Text = string.Format("{0:X8}", this._WFWaveformMedianColour);
            this.txtWFCursorColour.Text = string.Format("{0:X8}", this._WFCursorColour);
            this.txtLoopIterations.Text = this._LoopIterations.ToString();
            this.cbExportLoopData.Checked = this._ExportLoopDataAsText;
        }

        /// <summary>
        /// Validate the values entered by the user and assign them to their
        /// respective properties. Be sure to call this before attempting to
        /// use any of these properties!
        /// </summary>
        protected void UIToSettings()
        {
            /// values that cannot be insane -- no validation required
            this._DrawWaveform = this.cbDrawWaveform.Checked;
            this._UseGradientDrawMode = this.cbUseGradientDraw.Checked;

            // values that can range across the entire spectrum
            this._WFBackgroundColour = this.ValidateHexNum(this.txtWFBackgroundColour, "Waveform Background", this._WFBackgroundColour);
            this._WFGridColour = this.ValidateHexNum(this.txtWFGridColour, "Waveform Grid", this._WFGridColour);
            this._WFXAxisColour = this.ValidateHexNum(this.txtWFXAxisColour, "Waveform X-Axis", this._WFXAxisColour);
            this._WFWaveformColour = this.ValidateHexNum(this.txtWFWaveformColour, "Waveform Min/Max", this._WFWaveformColour);
            this._WFWaveformMedianColour = this.ValidateHexNum(this.txtWFWaveformMedianColour, "Waveform Median", this._WFWaveformMedianColour);
            this._WFCursorColour = this.ValidateHexNum(this.txtWFCursorColour, "Playback Cursor", this._WFCursorColour);

            // ValidateDecNum throws for text that is not a whole number in 0..65535. Zero comes
            // back normally and is handled here instead.
            int tmpLoopIterations = this.ValidateDecNum(this.txtLoopIterations, "Loop Iterations", this._LoopIterations);
            // Zero is corrected in place rather than thrown: the message is shown, the field and
            // the box become 1, and Save still completes and hides the form.
            if(tmpLoopIterations > 0)
            {
                this._LoopIterations = tmpLoopIterations;
            }
            else
            {
                MessageBox.Show("Loops must be played at least once.", "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this._LoopIterations = 1;
                this.txtLoopIterations.Text = "1";
            }
            this._ExportLoopDataAsText = this.cbExportLoopData.Checked;
        }

        /// <summary>
        /// Returns the parsed value on success. On failure it shows a message, puts originalValue
        /// back in the box and throws InvalidParameterValueException, so callers never receive a
        /// partly parsed number.
        /// </summary>
        protected int ValidateHexNum(TextBox source, string fieldName, int originalValue)
        {
            int tmpValue = originalValue;
            try
            {
                // Parsing as long and then casting unchecked accepts every eight-digit input,
                // including those above 7FFFFFFF: "FF808080" parses to 4286611584 and becomes
                // -8355712. HexNumber allows no 0x prefix or sign, so "0x80" or an empty box
                // raises FormatException. Shorter text is zero-extended, so "80" gives 128, and
                // MaxLength 8 on the boxes keeps typed input within 32 bits.
                tmpValue = unchecked((int)long.Parse(source.Text.Trim(), System.Globalization.NumberStyles.HexNumber));
            }
            catch(FormatException)
            {
                MessageBox.Show("The value you entered in the field " + fieldName + " is not a valid 32-bit hexadecimal number.",
                    "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Restores the last accepted value so the box holds valid text if Save is pressed
                // again.
                source.Text = string.Format("{0:X8}", originalValue);
                throw new InvalidParameterValueException("Invalid entry in field " + fieldName);
            }
            return tmpValue;
        }

        /// <summary>
        /// If decimal values are to be accepted, they must be fairly small. Only positive
        /// values will be accepted because it makes no sense to have negative amounts of
        /// something in this program.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="fieldName"></param>
        /// <param name="originalValue"></param>
        /// <returns></returns>
        protected int ValidateDecNum(TextBox source, string fieldName, int originalValue)
        {
            int tmpValue = originalValue;
            try
            {
                // Parsing as ushort bounds the result to 0..65535. "-1" or "70000" raise
                // OverflowException, while "abc" or an empty box raise FormatException. Zero is
                // accepted here, even though the summary above speaks of positive values, and
                // UIToSettings handles it.
                tmpValue = ushort.Parse(source.Text.Trim());
            }
            catch(Exception ex)
            {
                // Only the two parse failures become the user message; any other exception
                // propagates unchanged.
                if (!(ex is FormatException || ex is OverflowException))
                {
                    throw;
                }
                MessageBox.Show("The value you entered in the field " + fieldName + " is not a valid positive number.",
                    "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                // Puts the last accepted number back in the box, which is 1 on a new form.
                source.Text = originalValue.ToString();
                throw new InvalidParameterValueException("Invalid entry in field " + fieldName);
            }
            return tmpValue;
        }

        /// <summary>
        /// Builds 21 presets and lists their names in the combo box in array order.
        /// </summary>
        protected void SetupColourSchemes()
        {
            // Every preset below uses the same background, grid and X-axis values; they differ
            // only in the waveform, median and cursor colours.
            ColourScheme pinkWhite = new ColourScheme();
            pinkWhite.Name = "80s Pink/White";
            pinkWhite.BackgroundColour = unchecked((int)0xFF808080);
            pinkWhite.GridColour = unchecked((int)0x80404040);
            pinkWhite.XAxisColour = unchecked((int)0x40DCDCDC);
            pinkWhite.WaveformColour = unchecked((int)0x80FF009C);
            pinkWhite.WaveformMedianColour = unchecked((int)0xBEFFFFFF);
            pinkWhite.CursorColour = unchecked((int)0x80FF009C);

            ColourScheme amplifiedReaver = new ColourScheme();
            amplifiedReaver.Name = "Amplified Reaver";
            amplifiedReaver.BackgroundColour = unchecked((int)0xFF808080);
            amplifiedReaver.GridColour = unchecked((int)0x80404040);
            amplifiedReaver.XAxisColour = unchecked((int)0x40DCDCDC);
            amplifiedReaver.WaveformColour = unchecked((int)0xA0000000);
            amplifiedReaver.WaveformMedianColour = unchecked((int)0xBEFF0000);
            amplifiedReaver.CursorColour = unchecked((int)0x80180000);

            ColourScheme bloodRed = new ColourScheme();
            bloodRed.Name = "Blood Red";
            bloodRed.BackgroundColour = unchecked((int)0xFF808080);
            bloodRed.GridColour = unchecked((int)0x80404040);
            bloodRed.XAxisColour = unchecked((int)0x40DCDCDC);
            bloodRed.WaveformColour = unchecked((int)0xA0600000);
            bloodRed.WaveformMedianColour = unchecked((int)0xBEFF0000);
            bloodRed.CursorColour = unchecked((int)0x80800000);

            ColourScheme cockroach = new ColourScheme();
            cockroach.Name = "Cockroach";
            cockroach.BackgroundColour = unchecked((int)0xFF808080);
            cockroach.GridColour = unchecked((int)0x80404040);
            cockroach.XAxisColour = unchecked((int)0x40DCDCDC);
            cockroach.WaveformColour = unchecked((int)0xA0800000);
            cockroach.WaveformMedianColour = unchecked((int)0xBEFFFF00);
            cockroach.CursorColour = unchecked((int)0x80800000);

            ColourScheme cottonCandy = new ColourScheme();
            cottonCandy.Name = "Cotton Candy";
            cottonCandy.BackgroundColour = unchecked((int)0xFF808080);
            cottonCandy.GridColour = unchecked((int)0x80404040);
            cottonCandy.XAxisColour = unchecked((int)0x40DCDCDC);
            cottonCandy.WaveformColour = unchecked((int)0xA0FFC8C8);
            cottonCandy.WaveformMedianColour = unchecked((int)0xBEFFFFFF);
            cottonCandy.CursorColour = unchecked((int)0x80FF009C);

            ColourScheme darkReaver = new ColourScheme();
            darkReaver.Name = "Dark Reaver";
            darkReaver.BackgroundColour = unchecked((int)0xFF808080);
            darkReaver.GridColour = unchecked((int)0x80404040);
            darkReaver.XAxisColour = unchecked((int)0x40DCDCDC);
            darkReaver.WaveformColour = unchecked((int)0xA0000000);
            darkReaver.WaveformMedianColour = unchecked((int)0xBEFF00FF);
            darkReaver.CursorColour = unchecked((int)0x801818FF);

            ColourScheme green = new ColourScheme();
            green.Name = "Green";
            green.BackgroundColour = unchecked((int)0xFF808080);
            green.GridColour = unchecked((int)0x80404040);
            green.XAxisColour = unchecked((int)0x40DCDCDC);
            green.WaveformColour = unchecked((int)0xA0006400);
            green.WaveformMedianColour = unchecked((int)0xBE1EFF1E);
            green.CursorColour = unchecked((int)0x8000FF00);

            ColourScheme greenBlack = new ColourScheme();
            greenBlack.Name = "Green/Black";
            greenBlack.BackgroundColour = unchecked((int)0xFF808080);
            greenBlack.GridColour = unchecked((int)0x80404040);
            greenBlack.XAxisColour = unchecked((int)0x40DCDCDC);
            greenBlack.WaveformColour = unchecked((int)0xA0000000);
            greenBlack.WaveformMedianColour = unchecked((int)0xBE00FF00);
            greenBlack.CursorColour = unchecked((int)0x8000FF00);

            ColourScheme greenBlue = new ColourScheme();
            greenBlue.Name = "Green/Blue";
            greenBlue.BackgroundColour = unchecked((int)0xFF808080);
            greenBlue.GridColour = unchecked((int)0x80404040);
            greenBlue.XAxisColour = unchecked((int)0x40DCDCDC);
            greenBlue.WaveformColour = unchecked((int)0xA00000FF);
            greenBlue.WaveformMedianColour = unchecked((int)0xBE00FF00);
            greenBlue.CursorColour = unchecked((int)0x8000FFFF);

            ColourScheme greenDarkPurple = new ColourScheme();
            greenDarkPurple.Name = "Green/Dark Purple";
            greenDarkPurple.BackgroundColour = unchecked((int)0xFF808080);
            greenDarkPurple.GridColour = unchecked((int)0x80404040);
            greenDarkPurple.XAxisColour = unchecked((int)0x40DCDCDC);
            greenDarkPurple.WaveformColour = unchecked((int)0x809C009C);
            greenDarkPurple.WaveformMedianColour = unchecked((int)0xBE00FF00);
            greenDarkPurple.CursorColour = unchecked((int)0x808C008C);

            ColourScheme greenPurple = new ColourScheme();
            greenPurple.Name = "Green/Purple";
            greenPurple.BackgroundColour = unchecked((int)0xFF808080);
            greenPurple.GridColour = unchecked((int)0x80404040);
            greenPurple.XAxisColour = unchecked((int)0x40DCDCDC);
            greenPurple.WaveformColour = unchecked((int)0x80DC00FF);
            greenPurple.WaveformMedianColour = unchecked((int)0xBE00FF00);
            greenPurple.CursorColour = unchecked((int)0x809C009C);

            ColourScheme gunmetal = new ColourScheme();
            gunmetal.Name = "Gunmetal";
            gunmetal.BackgroundColour = unchecked((int)0xFF808080);
            gunmetal.GridColour = unchecked((int)0x80404040);
            gunmetal.XAxisColour = unchecked((int)0x40DCDCDC);
            gunmetal.WaveformColour = unchecked((int)0x8047402B);
            gunmetal.WaveformMedianColour = unchecked((int)0xBEEEF6FF);
            gunmetal.CursorColour = unchecked((int)0x8047402B);

            ColourScheme wrensHair = new ColourScheme();
            wrensHair.Name = "Wren's Hair";
            wrensHair.BackgroundColour = unchecked((int)0xFF808080);
            wrensHair.GridColour = unchecked((int)0x80404040);
            wrensHair.XAxisColour = unchecked((int)0x40DCDCDC);
            wrensHair.WaveformColour = unchecked((int)0xA0C000DC);
            wrensHair.WaveformMedianColour = unchecked((int)0xBE1818FF);
            wrensHair.CursorColour = unchecked((int)0x801818FF);

            // Holds the same six values as the field defaults.
            ColourScheme standard = new ColourScheme();
            standard.Name = "Purple/Violet (Default)";
            standard.BackgroundColour = unchecked((int)0xFF808080);
            standard.GridColour = unchecked((int)0x80404040); 
            standard.XAxisColour = unchecked((int)0x40DCDCDC);
            standard.WaveformColour = unchecked((int)0xA06400FF); 
            standard.WaveformMedianColour = unchecked((int)0xBEFF18FF); 
            standard.CursorColour = unchecked((int)0x801818FF); 

            ColourScheme redDarkPurple = new ColourScheme();
            redDarkPurple.Name = "Red/Dark Purple";
            redDarkPurple.BackgroundColour = unchecked((int)0xFF808080);
            redDarkPurple.GridColour = unchecked((int)0x80404040);
            redDarkPurple.XAxisColour = unchecked((int)0x40DCDCDC);
            redDarkPurple.WaveformColour = unchecked((int)0xA08000FF);
            redDarkPurple.WaveformMedianColour = unchecked((int)0xBEFF0000);
            redDarkPurple.CursorColour = unchecked((int)0x80202020);

            ColourScheme redPurple = new ColourScheme();
            redPurple.Name = "Red/Purple";
            redPurple.BackgroundColour = unchecked((int)0xFF808080);
            redPurple.GridColour = unchecked((int)0x80404040);
            redPurple.XAxisColour = unchecked((int)0x40DCDCDC);
            redPurple.WaveformColour = unchecked((int)0xA0FF00FF);
            redPurple.WaveformMedianColour = unchecked((int)0xBEFF0000);
            redPurple.CursorColour = unchecked((int)0x80202020);

            ColourScheme steelBlue = new ColourScheme();
            steelBlue.Name = "Steel Blue";
            steelBlue.BackgroundColour = unchecked((int)0xFF808080);
            steelBlue.GridColour = unchecked((int)0x80404040);
            steelBlue.XAxisColour = unchecked((int)0x40DCDCDC);
            steelBlue.WaveformColour = unchecked((int)0xA0000080);
            steelBlue.WaveformMedianColour = unchecked((int)0xBEFFFFFF);
            steelBlue.CursorColour = unchecked((int)0x801818FF);

            ColourScheme whiteBlack = new ColourScheme();
            whiteBlack.Name = "White/Black";
            whiteBlack.BackgroundColour = unchecked((int)0xFF808080);
            whiteBlack.GridColour = unchecked((int)0x80404040);
            whiteBlack.XAxisColour = unchecked((int)0x40DCDCDC);
            whiteBlack.WaveformColour = unchecked((int)0xA0000000);
            whiteBlack.WaveformMedianColour = unchecked((int)0xBEFFFFFF);
            whiteBlack.CursorColour = unchecked((int)0x80BEBEBE);

            ColourScheme whiteBlue = new ColourScheme();
            whiteBlue.Name = "White/Blue";
            whiteBlue.BackgroundColour = unchecked((int)0xFF808080);
            whiteBlue.GridColour = unchecked((int)0x80404040);
            whiteBlue.XAxisColour = unchecked((int)0x40DCDCDC);
            whiteBlue.WaveformColour = unchecked((int)0xA00000FF);
            whiteBlue.WaveformMedianColour = unchecked((int)0xBEFFFFFF);
            whiteBlue.CursorColour = unchecked((int)0x801818FF);

            ColourScheme yellowGreen = new ColourScheme();
            yellowGreen.Name = "Yellow-Green";
            yellowGreen.BackgroundColour = unchecked((int)0xFF808080);
            yellowGreen.GridColour = unchecked((int)0x80404040);
            yellowGreen.XAxisColour = unchecked((int)0x40DCDCDC);
            yellowGreen.WaveformColour = unchecked((int)0xA0002800);
            yellowGreen.WaveformMedianColour = unchecked((int)0xBE80FF00);
            yellowGreen.CursorColour = unchecked((int)0x80E0FF00);

            ColourScheme yellowRed = new ColourScheme();
            yellowRed.Name = "Yellow/Red";
            yellowRed.BackgroundColour = unchecked((int)0xFF808080);
            yellowRed.GridColour = unchecked((int)0x80404040);
            yellowRed.XAxisColour = unchecked((int)0x40DCDCDC);
            yellowRed.WaveformColour = unchecked((int)0xA0FF0000);
            yellowRed.WaveformMedianColour = unchecked((int)0xBEFFFF00);
            yellowRed.CursorColour = unchecked((int)0x80FF0000);

            // The array order is the combo order. Inserting or reordering entries here changes
            // which preset each index selects; "Purple/Violet (Default)" sits at index 13.
            this._PresetSchemes = new ColourScheme[] { pinkWhite, amplifiedReaver, bloodRed, cockroach, cottonCandy,
                darkReaver, green, greenBlack, greenBlue, greenDarkPurple, greenPurple, gunmetal, wrensHair,
                standard, redDarkPurple, redPurple, steelBlue, whiteBlack, whiteBlue, yellowGreen, yellowRed };

            // Clearing first keeps the items and _PresetSchemes the same length if this method
            // runs again.
            this.ddColourScheme.Items.Clear(); 
            foreach(ColourScheme scheme in this._PresetSchemes)
            {
                this.ddColourScheme.Items.Add(scheme.Name);
            }
        }

        /// <summary>
        /// Only rewrites the six colour boxes. The fields change when Save validates these boxes,
        /// so pressing Discard after picking a preset leaves the colours as they were.
        /// </summary>
        private void ddColourScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no item is selected, and indexing the array with it would
            // throw IndexOutOfRangeException.
            if (this.ddColourScheme.SelectedIndex == -1)
            {
                return;
            }

            // The index is valid because the combo items were added from _PresetSchemes in the
            // same order.
            ColourScheme tmpScheme = this._PresetSchemes[this.ddColourScheme.SelectedIndex];

            this.txtWFBackgroundColour.Text = string.Format("{0:X8}", tmpScheme.BackgroundColour);
            this.txtWFGridColour.Text = string.Format("{0:X8}", tmpScheme.GridColour);
            this.txtWFXAxisColour.Text = string.Format("{0:X8}", tmpScheme.XAxisColour);
            this.txtWFWaveformColour.Text = string.Format("{0:X8}", tmpScheme.WaveformColour);
            this.txtWFWaveformMedianColour.Text = string.Format("{0:X8}", tmpScheme.WaveformMedianColour);
            this.txtWFCursorColour.Text = string.Format("{0:X8}", tmpScheme.CursorColour);
        }











        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when Dispose is called explicitly (disposing is true)
            // and components exists. base.Dispose then releases the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPreferences));
            this.txtFeatures = new System.Windows.Forms.TextBox();
            this.cbUseGradientDraw = new System.Windows.Forms.CheckBox();
            this.cbDrawWaveform = new System.Windows.Forms.CheckBox();
            this.txtWFCursorColour = new System.Windows.Forms.TextBox();
            this.lblWFCursorColour = new System.Windows.Forms.Label();
            this.txtWFWaveformMedianColour = new System.Windows.Forms.TextBox();
            this.lblWFWaveformMedianColour = new System.Windows.Forms.Label();
            this.txtWFWaveformColour = new System.Windows.Forms.TextBox();
            this.lblWFWaveformColour = new System.Windows.Forms.Label();
            this.txtWFXAxisColour = new System.Windows.Forms.TextBox();
            this.lblWFXAxisColour = new System.Windows.Forms.Label();
            this.txtWFGridColour = new System.Windows.Forms.TextBox();
            this.lblWFGridColour = new System.Windows.Forms.Label();
            this.txtWFBackgroundColour = new System.Windows.Forms.TextBox();
            this.lblWFBackgroundColour = new System.Windows.Forms.Label();
            this.txtDisplay = new System.Windows.Forms.TextBox();
            this.lblColourScheme = new System.Windows.Forms.Label();
            this.ddColourScheme = new System.Windows.Forms.ComboBox();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnDiscard = new System.Windows.Forms.Button();
            this.tcPrefs = new System.Windows.Forms.TabControl();
            this.tpDisplayFeatures = new System.Windows.Forms.TabPage();
            this.tpColours = new System.Windows.Forms.TabPage();
            this.tpPlayback = new System.Windows.Forms.TabPage();
            this.tpExport = new System.Windows.Forms.TabPage();
            this.txtPlayback = new System.Windows.Forms.TextBox();
            this.txtExport = new System.Windows.Forms.TextBox();
            this.lblLoopIterations = new System.Windows.Forms.Label();
            this.txtLoopIterations = new System.Windows.Forms.TextBox();
            this.cbExportLoopData = new System.Windows.Forms.CheckBox();
            this.tcPrefs.SuspendLayout();
            this.tpDisplayFeatures.SuspendLayout();
            this.tpColours.SuspendLayout();
            this.tpPlayback.SuspendLayout();
            this.tpExport.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtFeatures
            // 
            this.txtFeatures.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtFeatures.Location = new System.Drawing.Point(6, 6);
            this.txtFeatures.Multiline = true;
            this.txtFeatures.Name = "txtFeatures";
            this.txtFeatures.ReadOnly = true;
            this.txtFeatures.Size = new System.Drawing.Size(303, 46);
            this.txtFeatures.TabIndex = 2;
            this.txtFeatures.Text = "These options provide a better visual experience, at the cost of slower performan" +
                "ce. They can be disabled to speed up the operation of the program.";
            // 
            // cbUseGradientDraw
            // 
            this.cbUseGradientDraw.AutoSize = true;
            this.cbUseGradientDraw.Location = new System.Drawing.Point(6, 81);
            this.cbUseGradientDraw.Name = "cbUseGradientDraw";
            this.cbUseGradientDraw.Size = new System.Drawing.Size(160, 17);
            this.cbUseGradientDraw.TabIndex = 1;
            this.cbUseGradientDraw.Text = "Use Gradient Drawing Mode";
            this.cbUseGradientDraw.UseVisualStyleBackColor = true;
            // 
            // cbDrawWaveform
            // 
            this.cbDrawWaveform.AutoSize = true;
            this.cbDrawWaveform.Location = new System.Drawing.Point(6, 58);
            this.cbDrawWaveform.Name = "cbDrawWaveform";
            this.cbDrawWaveform.Size = new System.Drawing.Size(103, 17);
            this.cbDrawWaveform.TabIndex = 0;
            this.cbDrawWaveform.Text = "Draw Waveform";
            this.cbDrawWaveform.UseVisualStyleBackColor = true;
            // 
            // txtWFCursorColour
            // 
            this.txtWFCursorColour.Location = new System.Drawing.Point(129, 206);
            this.txtWFCursorColour.MaxLength = 8;
            this.txtWFCursorColour.Name = "txtWFCursorColour";
            this.txtWFCursorColour.Size = new System.Drawing.Size(181, 20);
            this.txtWFCursorColour.TabIndex = 16;
            this.txtWFCursorColour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblWFCursorColour
            // 
            this.lblWFCursorColour.AutoSize = true;
            this.lblWFCursorColour.Location = new System.Drawing.Point(6, 209);
            this.lblWFCursorColour.Name = "lblWFCursorColour";
            this.lblWFCursorColour.Size = new System.Drawing.Size(84, 13);
            this.lblWFCursorColour.TabIndex = 15;
            this.lblWFCursorColour.Text = "Playback Cursor";
            // 
            // txtWFWaveformMedianColour
            // 
            this.txtWFWaveformMedianColour.Location = new System.Drawing.Point(129, 180);
            this.txtWFWaveformMedianColour.MaxLength = 8;
            this.txtWFWaveformMedianColour.Name = "txtWFWaveformMedianColour";
            this.txtWFWaveformMedianColour.Size = new System.Drawing.Size(181, 20);
            this.txtWFWaveformMedianColour.TabIndex = 14;
            this.txtWFWaveformMedianColour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblWFWaveformMedianColour
            // 
            this.lblWFWaveformMedianColour.AutoSize = true;
            this.lblWFWaveformMedianColour.Location = new System.Drawing.Point(6, 183);
            this.lblWFWaveformMedianColour.Name = "lblWFWaveformMedianColour";
            this.lblWFWaveformMedianColour.Size = new System.Drawing.Size(94, 13);
            this.lblWFWaveformMedianColour.TabIndex = 13;
            this.lblWFWaveformMedianColour.Text = "Waveform Median";
            // 
            // txtWFWaveformColour
            // 
            this.txtWFWaveformColour.Location = new System.Drawing.Point(129, 155);
            this.txtWFWaveformColour.MaxLength = 8;
            this.txtWFWaveformColour.Name = "txtWFWaveformColour";
            this.txtWFWaveformColour.Size = new System.Drawing.Size(181, 20);
            this.txtWFWaveformColour.TabIndex = 12;
            this.txtWFWaveformColour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblWFWaveformColour
            // 
            this.lblWFWaveformColour.AutoSize = true;
            this.lblWFWaveformColour.Location = new System.Drawing.Point(6, 158);
            this.lblWFWaveformColour.Name = "lblWFWaveformColour";
            this.lblWFWaveformColour.Size = new System.Drawing.Size(101, 13);
            this.lblWFWaveformColour.TabIndex = 11;
            this.lblWFWaveformColour.Text = "Waveform Min/Max";
            // 
            // txtWFXAxisColour
            // 
            this.txtWFXAxisColour.Location = new System.Drawing.Point(129, 129);
            this.txtWFXAxisColour.MaxLength = 8;
            this.txtWFXAxisColour.Name = "txtWFXAxisColour";
            this.txtWFXAxisColour.Size = new System.Drawing.Size(181, 20);
            this.txtWFXAxisColour.TabIndex = 10;
            this.txtWFXAxisColour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblWFXAxisColour
            // 
            this.lblWFXAxisColour.AutoSize = true;
            this.lblWFXAxisColour.Location = new System.Drawing.Point(6, 132);
            this.lblWFXAxisColour.Name = "lblWFXAxisColour";
            this.lblWFXAxisColour.Size = new System.Drawing.Size(88, 13);
            this.lblWFXAxisColour.TabIndex = 9;
            this.lblWFXAxisColour.Text = "Waveform X-Axis";
            // 
            // txtWFGridColour
            // 
            this.txtWFGridColour.Location = new System.Drawing.Point(129, 103);
            this.txtWFGridColour.MaxLength = 8;
            this.txtWFGridColour.Name = "txtWFGridColour";
            this.txtWFGridColour.Size = new System.Drawing.Size(181, 20);
            this.txtWFGridColour.TabIndex = 8;
            this.txtWFGridColour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblWFGridColour
            // 
            this.lblWFGridColour.AutoSize = true;
            this.lblWFGridColour.Location = new System.Drawing.Point(6, 106);
            this.lblWFGridColour.Name = "lblWFGridColour";
            this.lblWFGridColour.Size = new System.Drawing.Size(78, 13);
            this.lblWFGridColour.TabIndex = 7;
            this.lblWFGridColour.Text = "Waveform Grid";
            // 
            // txtWFBackgroundColour
            // 
            this.txtWFBackgroundColour.Location = new System.Drawing.Point(129, 77);
            this.txtWFBackgroundColour.MaxLength = 8;
            this.txtWFBackgroundColour.Name = "txtWFBackgroundColour";
            this.txtWFBackgroundColour.Size = new System.Drawing.Size(181, 20);
            this.txtWFBackgroundColour.TabIndex = 6;
            this.txtWFBackgroundColour.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // lblWFBackgroundColour
            // 
            this.lblWFBackgroundColour.AutoSize = true;
            this.lblWFBackgroundColour.Location = new System.Drawing.Point(6, 80);
            this.lblWFBackgroundColour.Name = "lblWFBackgroundColour";
            this.lblWFBackgroundColour.Size = new System.Drawing.Size(117, 13);
            this.lblWFBackgroundColour.TabIndex = 4;
            this.lblWFBackgroundColour.Text = "Waveform Background";
            // 
            // txtDisplay
            // 
            this.txtDisplay.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtDisplay.Location = new System.Drawing.Point(6, 6);
            this.txtDisplay.Multiline = true;
            this.txtDisplay.Name = "txtDisplay";
            this.txtDisplay.ReadOnly = true;
            this.txtDisplay.Size = new System.Drawing.Size(303, 31);
            this.txtDisplay.TabIndex = 3;
            this.txtDisplay.Text = "These options only affect the appearance of the program. They will not impact its" +
                " performance.";
            // 
            // lblColourScheme
            // 
            this.lblColourScheme.AutoSize = true;
            this.lblColourScheme.Location = new System.Drawing.Point(6, 49);
            this.lblColourScheme.Name = "lblColourScheme";
            this.lblColourScheme.Size = new System.Drawing.Size(79, 13);
            this.lblColourScheme.TabIndex = 1;
            this.lblColourScheme.Text = "Colour Scheme";
            // 
            // ddColourScheme
            // 
            this.ddColourScheme.FormattingEnabled = true;
            this.ddColourScheme.Location = new System.Drawing.Point(91, 46);
            this.ddColourScheme.Name = "ddColourScheme";
            this.ddColourScheme.Size = new System.Drawing.Size(219, 21);
            this.ddColourScheme.TabIndex = 0;
            this.ddColourScheme.SelectedIndexChanged += new System.EventHandler(this.ddColourScheme_SelectedIndexChanged);
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(90, 375);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(114, 23);
            this.btnSave.TabIndex = 2;
            this.btnSave.Text = "Save Changes";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnDiscard
            // 
            this.btnDiscard.Location = new System.Drawing.Point(221, 375);
            this.btnDiscard.Name = "btnDiscard";
            this.btnDiscard.Size = new System.Drawing.Size(114, 23);
            this.btnDiscard.TabIndex = 3;
            this.btnDiscard.Text = "Discard Changes";
            this.btnDiscard.UseVisualStyleBackColor = true;
            this.btnDiscard.Click += new System.EventHandler(this.btnDiscard_Click);
            // 
            // tcPrefs
            // 
            this.tcPrefs.Controls.Add(this.tpDisplayFeatures);
            this.tcPrefs.Controls.Add(this.tpColours);
            this.tcPrefs.Controls.Add(this.tpPlayback);
            this.tcPrefs.Controls.Add(this.tpExport);
            this.tcPrefs.Location = new System.Drawing.Point(12, 12);
            this.tcPrefs.Name = "tcPrefs";
            this.tcPrefs.SelectedIndex = 0;
            this.tcPrefs.Size = new System.Drawing.Size(326, 356);
            this.tcPrefs.TabIndex = 4;
            // 
            // tpDisplayFeatures
            // 
            this.tpDisplayFeatures.BackColor = System.Drawing.Color.Transparent;
            this.tpDisplayFeatures.Controls.Add(this.txtFeatures);
            this.tpDisplayFeatures.Controls.Add(this.cbUseGradientDraw);
            this.tpDisplayFeatures.Controls.Add(this.cbDrawWaveform);
            this.tpDisplayFeatures.Location = new System.Drawing.Point(4, 22);
            this.tpDisplayFeatures.Name = "tpDisplayFeatures";
            this.tpDisplayFeatures.Padding = new System.Windows.Forms.Padding(3);
            this.tpDisplayFeatures.Size = new System.Drawing.Size(318, 330);
            this.tpDisplayFeatures.TabIndex = 0;
            this.tpDisplayFeatures.Text = "Display Features";
            this.tpDisplayFeatures.UseVisualStyleBackColor = true;
            // 
            // tpColours
            // 
            this.tpColours.BackColor = System.Drawing.Color.Transparent;
            this.tpColours.Controls.Add(this.txtWFCursorColour);
            this.tpColours.Controls.Add(this.txtDisplay);
            this.tpColours.Controls.Add(this.lblWFCursorColour);
            this.tpColours.Controls.Add(this.ddColourScheme);
            this.tpColours.Controls.Add(this.txtWFWaveformMedianColour);
            this.tpColours.Controls.Add(this.lblColourScheme);
            this.tpColours.Controls.Add(this.lblWFWaveformMedianColour);
            this.tpColours.Controls.Add(this.lblWFBackgroundColour);
            this.tpColours.Controls.Add(this.txtWFWaveformColour);
            this.tpColours.Controls.Add(this.txtWFBackgroundColour);
            this.tpColours.Controls.Add(this.lblWFWaveformColour);
            this.tpColours.Controls.Add(this.lblWFGridColour);
            this.tpColours.Controls.Add(this.txtWFXAxisColour);
            this.tpColours.Controls.Add(this.txtWFGridColour);
            this.tpColours.Controls.Add(this.lblWFXAxisColour);
            this.tpColours.Location = new System.Drawing.Point(4, 22);
            this.tpColours.Name = "tpColours";
            this.tpColours.Padding = new System.Windows.Forms.Padding(3);
            this.tpColours.Size = new System.Drawing.Size(318, 330);
            this.tpColours.TabIndex = 1;
            this.tpColours.Text = "Colours";
            this.tpColours.UseVisualStyleBackColor = true;
            // 
            // tpPlayback
            // 
            this.tpPlayback.Controls.Add(this.lblLoopIterations);
            this.tpPlayback.Controls.Add(this.txtLoopIterations);
            this.tpPlayback.Controls.Add(this.txtPlayback);
            this.tpPlayback.Location = new System.Drawing.Point(4, 22);
            this.tpPlayback.Name = "tpPlayback";
            this.tpPlayback.Size = new System.Drawing.Size(318, 330);
            this.tpPlayback.TabIndex = 2;
            this.tpPlayback.Text = "Playback";
            this.tpPlayback.UseVisualStyleBackColor = true;
            // 
            // tpExport
            // 
            this.tpExport.Controls.Add(this.cbExportLoopData);
            this.tpExport.Controls.Add(this.txtExport);
            this.tpExport.Location = new System.Drawing.Point(4, 22);
            this.tpExport.Name = "tpExport";
            this.tpExport.Size = new System.Drawing.Size(318, 330);
            this.tpExport.TabIndex = 3;
            this.tpExport.Text = "Export";
            this.tpExport.UseVisualStyleBackColor = true;
            // 
            // txtPlayback
            // 
            this.txtPlayback.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtPlayback.Location = new System.Drawing.Point(6, 6);
            this.txtPlayback.Multiline = true;
            this.txtPlayback.Name = "txtPlayback";
            this.txtPlayback.ReadOnly = true;
            this.txtPlayback.Size = new System.Drawing.Size(303, 43);
            this.txtPlayback.TabIndex = 4;
            this.txtPlayback.Text = "These options control features related to how files of different types are played" +
                " back while open in The Sound of Her Wings. They do not affect files exported ou" +
                "tside the program.";
            // 
            // txtExport
            // 
            this.txtExport.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtExport.Location = new System.Drawing.Point(6, 6);
            this.txtExport.Multiline = true;
            this.txtExport.Name = "txtExport";
            this.txtExport.ReadOnly = true;
            this.txtExport.Size = new System.Drawing.Size(303, 17);
            this.txtExport.TabIndex = 5;
            this.txtExport.Text = "These options control features related to the exporting of files.";
            // 
            // lblLoopIterations
            // 
            this.lblLoopIterations.AutoSize = true;
            this.lblLoopIterations.Location = new System.Drawing.Point(3, 61);
            this.lblLoopIterations.Name = "lblLoopIterations";
            this.lblLoopIterations.Size = new System.Drawing.Size(178, 13);
            this.lblLoopIterations.TabIndex = 7;
            this.lblLoopIterations.Text = "Play looped sections this many times";
            // 
            // txtLoopIterations
            // 
            this.txtLoopIterations.Location = new System.Drawing.Point(187, 58);
            this.txtLoopIterations.MaxLength = 8;
            this.txtLoopIterations.Name = "txtLoopIterations";
            this.txtLoopIterations.Size = new System.Drawing.Size(120, 20);
            this.txtLoopIterations.TabIndex = 8;
            this.txtLoopIterations.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // cbExportLoopData
            // 
            this.cbExportLoopData.AutoSize = true;
            this.cbExportLoopData.Location = new System.Drawing.Point(6, 30);
            this.cbExportLoopData.Name = "cbExportLoopData";
            this.cbExportLoopData.Size = new System.Drawing.Size(211, 17);
            this.cbExportLoopData.TabIndex = 6;
            this.cbExportLoopData.Text = "Write loop point information to a text file";
            this.cbExportLoopData.UseVisualStyleBackColor = true;
            // 
            // frmPreferences
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(349, 407);
            this.ControlBox = false;
            this.Controls.Add(this.tcPrefs);
            this.Controls.Add(this.btnDiscard);
            this.Controls.Add(this.btnSave);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmPreferences";
            this.Text = "Preferences";
            this.Load += new System.EventHandler(this.frmPreferences_Load);
            this.tcPrefs.ResumeLayout(false);
            this.tpDisplayFeatures.ResumeLayout(false);
            this.tpDisplayFeatures.PerformLayout();
            this.tpColours.ResumeLayout(false);
            this.tpColours.PerformLayout();
            this.tpPlayback.ResumeLayout(false);
            this.tpPlayback.PerformLayout();
            this.tpExport.ResumeLayout(false);
            this.tpExport.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
