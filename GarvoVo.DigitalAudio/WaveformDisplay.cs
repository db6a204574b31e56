using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace GarvoVo.DigitalAudio
{
	/// <summary>
	/// Panel that renders a waveform into a cached bitmap on a background thread. The source is a
	/// fixed 16384-point min/median/max array built from raw sample bytes in a file. A Windows
	/// Forms timer repaints progress until the thread ends.
	/// </summary>
	public class WaveformDisplay : System.Windows.Forms.Panel, GarvoVo.Shared.IProgress
	{
		/// <exclude/>
		public event WaveformClickedDelegate WaveformClicked;


		#region Properties
		/// <exclude/>
		private System.ComponentModel.IContainer components;
		
		protected Color _BackgroundColour;
		/// <summary>
		/// The background colour of the control
		/// </summary>
		public Color BackgroundColour { get { return this._BackgroundColour; } set { this._BackgroundColour = value; } }

		protected Color _WaveformColour;
		/// <summary>
		/// The colour of the waveform mesh
		/// </summary>
		public Color WaveformColour { get { return this._WaveformColour; } set { this._WaveformColour = value; } }

		protected Color _WaveformMedianColour;
		/// <summary>
		/// The colour of the median line of the waveform mesh
		/// </summary>
		public Color WaveformMedianColour { get { return this._WaveformMedianColour; } set { this._WaveformMedianColour = value; } }

		protected Color _GridColour;
		/// <summary>
		/// The colour of the grid
		/// </summary>
		public Color GridColour { get { return this._GridColour; } set { this._GridColour = value; } }

		protected Color _XAxisColour;
		/// <summary>
		/// The colour of the x-axis line of the grid
		/// </summary>
		public Color XAxisColour { get { return this._XAxisColour; } set { this._XAxisColour = value; } }

		protected Color _CursorColour;
		/// <summary>
		/// The colour of the display cursor
		/// </summary>
		public Color CursorColour { get { return this._CursorColour; } set { this._CursorColour = value; } }

		protected int _NumGridLinesX;
		/// <summary>
		/// The number of horizontal lines in the grid
		/// </summary>
		public int NumGridLinesX { get { return this._NumGridLinesX; } set { this._NumGridLinesX = value; } }

		protected int _NumGridLinesY;
		/// <summary>
		/// The number of vertical lines in the grid
		/// </summary>
		public int NumGridLinesY { get { return this._NumGridLinesY; } set { this._NumGridLinesY = value; } }

		protected float _CursorPosition;
		/// <summary>
		/// The location of the display cursor, expressed as a floating-point number between 0.0 
		/// and 1.0, with 0.0 representing the far left of the display and 1.0 representing the 
		/// far right of the display.
		/// </summary>
		public float CursorPosition { get { return this._CursorPosition; } set { this._CursorPosition = value; } }


		/// <summary>
		/// Number of points in _WaveformData. It is fixed regardless of control width, so resizing
		/// reuses the array without rereading the file.
		/// </summary>
		protected int _WaveDataArrayWidth = 16384;

		//The rendered image of the waveform
		protected Bitmap _WaveformImage;

		//The stream containing digital audio data for the wave.
		protected string _WaveformDataStreamPath;
		//The sample rate of the waveform data stream, in Hertz.
		protected int _WaveformDataStreamSampleRate;
		//The bit depth of the data in the waveform data stream. Must be either 8 or 16.
		protected int _WaveformDataStreamBitDepth;
		//The offset, in bytes, between the start of the stream and the start of the waveform data
		protected long _WaveformDataStreamOffset;
		//The length of the waveform portion of the data stream, in bytes (incomplete frames will be disregarded)
		protected long _WaveformDataStreamLength;
		
		//Reusable waveform data read from a waveform stream (or from other data).
		protected short[][] _WaveformData;

		protected bool _DrawWaveform = true;
		/// <summary>
		/// Boolean value indicating whether or not to draw waveform data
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

		//The number of points to be read from the source data stream for each point to be drawn on the image
		protected int _OversamplingRate;
		/// <summary>
		/// The number of points to be read from the source data stream for each point to be drawn on the image
		/// </summary>
		public int OversamplingRate { get { return this._OversamplingRate; } set { this._OversamplingRate = value; } }

		//// Status properties \\\\
		protected bool _IsLoadingData;
		/// <summary>
		/// Is the control currently loading and processing data from a stream?
		/// </summary>
		public bool IsLoadingData { get { return this._IsLoadingData; } }

		protected bool _IsDrawing;
		/// <summary>
		/// Is the control currently drawing data from a stream?
		/// </summary>
		public bool IsDrawing { get { return this._IsDrawing; } }

		protected bool _UseGradientDrawMode = true;
		/// <summary>
		/// Adds a gradient sheen to the waveform if it's determined that less time will be spent doing this than is required by the current oversampling rate.
		/// </summary>
		public bool UseGradientDrawMode { get { return this._UseGradientDrawMode; } set { this._UseGradientDrawMode = value; } }

		//The picture box which displays the rendered image
		protected System.Windows.Forms.PictureBox imgDisplay;

		//The location of the most recent mouse press on the control
		protected Point _LastClickPosition;
		/// <summary>
		/// The location of the most recent mouse press on the control
		/// </summary>
		public Point LastClickPosition { get { return this._LastClickPosition; } }

		/// <summary>
		/// The progress indicator in the maintained drawing thread.
		/// </summary>
		protected double _Progress;

		/// <summary>
		/// The maintained drawing thread.
		/// </summary>
		protected System.Threading.Thread _DrawThread;
		
		/// <summary>
		/// The timer which maintains control updating during the necessity of multi-threaded loading/drawing
		/// </summary>
		protected System.Windows.Forms.Timer _Timer;
		#endregion

		#region Constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public WaveformDisplay() : this(Color.Black, Color.Green, Color.Chartreuse, Color.LightGray, Color.White, Color.Yellow, 9, 10)
		{
		}

		/// <summary>
		/// Secondary constructor
		/// </summary>
		/// <param name="backgroundColour">The background colour of the control</param>
		/// <param name="waveformColour">The colour of the waveform mesh</param>
		/// <param name="waveformMedianColour">The colour of the median line of the waveform mesh</param>
		/// <param name="gridColour">The colour of the grid</param>
		/// <param name="xAxisColour">The colour of the x-axis line of the grid</param>
		/// <param name="cursorColour">The colour of the display cursor</param>
		/// <param name="numGridLinesX">The number of horizontal lines in the grid</param>
		/// <param name="numGridLinesY">The number of vertical lines in the grid</param>
		public WaveformDisplay(Color backgroundColour, Color waveformColour, Color waveformMedianColour, Color gridColour, Color xAxisColour, Color cursorColour, int numGridLinesX, int numGridLinesY)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this._BackgroundColour = backgroundColour;
			this._WaveformColour = waveformColour;
			this._WaveformMedianColour = waveformMedianColour;
			this._GridColour = gridColour;
			this._XAxisColour = xAxisColour;
			this._CursorColour = cursorColour;
			this._NumGridLinesX = numGridLinesX;
			this._NumGridLinesY = numGridLinesY;
			this._CursorPosition = 0;
			this._OversamplingRate = 32;
			// CreateWaveformImage disposes the previous bitmap, so one must exist from the start.
			this._WaveformImage = new Bitmap(this.Width, this.Height);
			this._LastClickPosition = new Point(0,0);

			//Display-related setup
			this.imgDisplay = new PictureBox();
			this.imgDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
			this.imgDisplay.SizeMode = PictureBoxSizeMode.CenterImage;
			// The docked picture box covers the whole panel, so mouse events arrive on it rather
			// than on the panel. Both get the same handlers.
			this.Controls.Add(this.imgDisplay);

			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Waveform_MouseDown);
			this.Click += new System.EventHandler(ControlClicked);
			this.imgDisplay.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Waveform_MouseDown);
			this.imgDisplay.Click += new System.EventHandler(ControlClicked);
		}

		/// <exclude/>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Component Designer generated code
		/// <exclude/>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#region Events
		private void Waveform_MouseDown(Object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The picture box fills the panel from its origin, so its coordinates equal the
			// panel's.
			this._LastClickPosition = new Point(e.X, e.Y);
		}

		protected void ControlClicked(Object sender, System.EventArgs e)
		{
			if (WaveformClicked != null)
			{
				WaveformClicked(this, e);
			}
		}
		#endregion
		
		#region Routines
		//Clears the control and sets it from a file
		public void SetStream(string inStreamPath, int sampleRate, int bitDepth, long startOffset, long numBytesInStream)
		{
			// Bit depth is checked before anything changes, so a rejected call leaves the current
			// stream and image as they were.
			switch (bitDepth)
			{
				case 8:
				case 16:
					//Stop drawing the prior stream before its data are cleared
					this.StopDrawThread();
					this._WaveformDataStreamPath = inStreamPath;
					this._WaveformDataStreamSampleRate = sampleRate;
					this._WaveformDataStreamBitDepth = bitDepth;
					this._WaveformDataStreamOffset = startOffset;
					this._WaveformDataStreamLength = numBytesInStream;
					// Clearing the cached array forces the next draw to reread the file.
					// RedrawWaveformImage and resizing keep the array.
					this._WaveformData = null;
					this.CreateWaveformImageThreaded();
					break;
				default:
					throw new Shared.InvalidParameterValueException("The bit depth of the input stream must be 8 or 16");
			}
		}

		/// <summary>
		/// Force a redraw of the waveform image
		/// </summary>
		public void RedrawWaveformImage()
		{
			CreateWaveformImageThreaded();
		}

		/// <summary>
		/// Creates the waveform image
		/// </summary>
		protected void CreateWaveformImageThreaded()
		{
			this.StopDrawThread();
			//A control with no area (in a minimized window) has nothing to draw until it is resized again
			if (this.Width == 0 || this.Height == 0)
			{
				return;
			}
			// Only one drawing thread runs at a time, because StopDrawThread above has ended any
			// earlier one.
			this._DrawThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CreateWaveformImage));
			this._DrawThread.Start();
			
			if (this._Timer == null)
			{
				// Created once and reused. A Windows Forms timer ticks on the UI thread, so its
				// handler can call Invalidate directly.
				this._Timer = new System.Windows.Forms.Timer(this.components);
				this._Timer.Tick += new System.EventHandler(this._Timer_Tick);
			}
			this._Timer.Start();
		}
		
		/// <summary>
		/// Stops the maintained drawing thread, and waits for it to end
		/// </summary>
		protected void StopDrawThread()
		{
			//If we're overwriting a prior desired drawing operation, kill the thread.
			if (this._DrawThread != null)
			{
				if (this._DrawThread.IsAlive)
				{
					this._DrawThread.Abort();
					// Join waits for the aborted thread to finish. After that the caller can
					// change fields and start a new thread without the old one still writing.
					this._DrawThread.Join();
				}
			}
		}
		
		private void _Timer_Tick(object sender, EventArgs e)
		{
			// The timer is only started after a thread is created, so _DrawThread is always set
			// here.
			if (!(this._DrawThread.IsAlive))
			{
				this._Timer.Stop();
			}
			// This also runs on the tick that stops the timer, so the finished image is painted
			// once.
			this.Invalidate();
		}		

		/// <summary>
		/// Creates the waveform image
		/// </summary>
		protected void CreateWaveformImage()
		{
			this._IsDrawing = true;
			// The flag is copied once. drawWaveformData also becomes false when no stream is set.
			bool drawWaveformData = this._DrawWaveform;
			if (this._WaveformDataStreamPath == null)
			{
				drawWaveformData = false;
			}
			else if (this._WaveformData == null)
			{
				// Loading happens on the drawing thread, and OnPaint shows the loading message
				// from _IsLoadingData meanwhile.
				this._WaveformData = this.BuildWaveformArrayFromStream();
			}
			
			Bitmap image = new Bitmap(this.Width, this.Height);
			Graphics g = Graphics.FromImage(image);
			
			this.DrawGrid(g);
			if (!(this._DrawWaveform))
			{
				this.DisplayMessage(g, "Waveform display is disabled");
			}
			else
			{
				if (!(drawWaveformData))
				{
					this.DisplayMessage(g, "No waveform data to display");
				}
				else
				{
					this.DrawWaveformImage(g);
				}
			}
			g.Dispose();
			// The new image is published before the old one is disposed, so _WaveformImage never
			// points at a disposed bitmap.
			Bitmap priorImage = this._WaveformImage;
			this._WaveformImage = image;
			this._IsDrawing = false;
			priorImage.Dispose();
		}

		/// <summary>
		/// Draws the grid
		/// </summary>
		/// <param name="g">The Graphics reference of the destination image</param>
		protected void DrawGrid(Graphics g)
		{
			//Clear image
			this.Clear(g, this._BackgroundColour);

			Pen p = new Pen(this._GridColour);

			//Draw horizontal lines
			int numHorizontalLines = this._NumGridLinesX + 1;
			int numVerticalLines = this._NumGridLinesY + 1;
			// Example: height 100 with 9 grid lines draws 10 lines spaced 10 apart, at y = 0, 10,
			// ..., 90. The bottom edge gets no line.
			float gridLineSpacing = (float)this.Height / (float)numHorizontalLines;
			for (int i=0; i<numHorizontalLines; i++)
			{
				Point left = new Point(0, (int)(i * gridLineSpacing));
				Point right = new Point(this.Width, left.Y);
				g.DrawLine(p, left, right);
			}

			//Draw vertical lines
			float verticalSpacing = (float)this.Width / (float)numVerticalLines;
			for (int i=0; i<numVerticalLines; i++)
			{
				Point top = new Point((int)(i * verticalSpacing), 0);
				Point bottom = new Point(top.X, this.Height);
				g.DrawLine(p, top, bottom);
			}
		}

		/// <summary>
		/// Draws the waveform image
		/// </summary>
		/// <param name="g">The Graphics reference of the destination image</param>
		protected void DrawWaveformImage(Graphics g)
		{
			Pen baseLinePen = new Pen(this._XAxisColour, 2);
			Point baseLineLeft = new Point(0, (this.Height / 2));
			Point baseLineRight = new Point(this.Width, baseLineLeft.Y);
			g.DrawLine(baseLinePen, baseLineLeft, baseLineRight);

			Pen p = new Pen(this._WaveformColour);
			Pen medianPen = new Pen(this._WaveformMedianColour);
			Pen baseLinePenIntraframe = new Pen(this._WaveformColour, 3);
			Point current = new Point(0,(this.Height / 2));
			int centerY = this.Height / 2;
			// Full scale, 32768, maps to half the height. Example: height 200 gives centerY 100,
			// and a sample of 16384 lands at y = 50. Screen y grows downward, hence the
			// subtraction.
			float yRatio = centerY / 32768f;

			//Hard-set the progress indicator
			this._Progress = 0;
			
			//Absolute position, where 0 is the start of the waveform and waveformSourceData.Length is the end
			float absTimeCounter = 0;
			
			//up-sampling and down-sampling rates for counter
			int upSampleRatio = this._WaveDataArrayWidth / this.Width;
			// Example: width 500 gives 16384 / 500 = 32 points per column and a step of 16384 /
			// (500 * 32) = 1.024, so the columns walk the whole array.
			float downSampleRatio = (float)this._WaveDataArrayWidth / ((float)this.Width * upSampleRatio);
			for (int i=0; i<this.Width; i++)
			{
				//incremental progress indicator
				this._Progress = (double)i / (double)this.Width;

				ArrayList mins = new ArrayList();
				ArrayList medians = new ArrayList();
				ArrayList maxes = new ArrayList();
				for (int j=0; j<upSampleRatio; j++)
				{
					// Float accumulation can pass the last index, and the clamp keeps it inside
					// the array.
					int dataIndex = Math.Min(this._WaveDataArrayWidth - 1, (int)absTimeCounter);
					short currentMin = this._WaveformData[dataIndex][0];
					mins.Add(currentMin);
					short currentMedian = this._WaveformData[dataIndex][1];
					medians.Add(currentMedian);
					short currentMax = this._WaveformData[dataIndex][2];
					maxes.Add(currentMax);
					absTimeCounter += downSampleRatio;
				}
				mins.Sort();
				medians.Sort();
				maxes.Sort();
				int yMin = centerY - (int)((short)mins[0] * yRatio);
				// This takes the lower median; with 32 values it is index 15.
				int yMedian = centerY - (int)((short)medians[(medians.Count - 1) / 2] * yRatio);
				int yMax = centerY - (int)((short)maxes[maxes.Count - 1] * yRatio);
				Point thePointMin = new Point(i, yMin);
				Point thePointMedian = new Point(i, yMedian);
				Point thePointMax = new Point(i, yMax);
				bool interframe = true;
				// A flat column is drawn as a thick segment in the waveform colour, with the
				// median line over it.
				if ((yMedian == yMin) && (yMedian == yMax))
				{
					interframe = false;
				}
				if (interframe)
				{
					g.DrawLine(medianPen, current, thePointMedian);
					if (this._UseGradientDrawMode)
					{
						// LinearGradientBrush throws when both points are the same, so segments of
						// zero height are skipped.
						if (thePointMax.Y != thePointMedian.Y)
						{
							LinearGradientBrush medianToMaxBrush = new LinearGradientBrush(thePointMedian, thePointMax, this._WaveformMedianColour, this._WaveformColour);
							Pen medianToMaxPen = new Pen(medianToMaxBrush);
							g.DrawLine(medianToMaxPen, thePointMedian, thePointMax);
						}
						if (thePointMin.Y != thePointMedian.Y)
						{
							LinearGradientBrush medianToMinBrush = new LinearGradientBrush(thePointMedian, thePointMin, this._WaveformMedianColour, this._WaveformColour);
							Pen medianToMinPen = new Pen(medianToMinBrush);
							g.DrawLine(medianToMinPen, thePointMedian, thePointMin);
						}
					}
					else
					{
						g.DrawLine(p, thePointMin, thePointMax);
					}
				}
				else
				{
					g.DrawLine(baseLinePenIntraframe, current, thePointMedian);
					g.DrawLine(medianPen, current, thePointMedian);
				}
				// Median lines join each column to the previous one.
				current = thePointMedian;
			}
			this._Progress = 1;
		}
		
		/// <summary>
		/// Builds the two-dimensional waveform data array from an input stream.
		/// The X axis of the array represents time. The Y axis of the array stores three 
		/// 16-bit audio values representing the minimum amplitude in the group of data
		/// samples (or interpolated/skipped audio frames) represented by that position in
		/// time, the median amplitude (the median of a list of Y-axis values is calculated 
		/// as the value of the value which would be found in the very center of the sorted 
		/// list), and the maximum amplitude.
		/// </summary>
		/// <returns>The waveform data</returns>
		protected short[][] BuildWaveformArrayFromStream()
		{
			// This flag also drives OnPaint's "Reading" message. _Progress is shared with the
			// drawing phase and restarts at 0 there.
			this._IsLoadingData = true;

			int width = this._WaveDataArrayWidth;
			short[][] outArray = new short[width][];
			for (int i=0; i<width; i++)
			{
				outArray[i] = new short[3];
			}

			//Open an input stream
			System.IO.FileStream inStreamFile = new System.IO.FileStream(
				this._WaveformDataStreamPath, 
				System.IO.FileMode.Open, 
				System.IO.FileAccess.Read);
			inStreamFile.Seek(this._WaveformDataStreamOffset, System.IO.SeekOrigin.Begin);
			BinaryReader inReader = new BinaryReader(inStreamFile);

			try
			{
				//Get the number of samples in the stream
				long sampleCount = this._WaveformDataStreamLength / (this._WaveformDataStreamBitDepth / 8);

				//Progress increment for each point of the data array
				double progressInterval = 1d / width;
				// sampleCount counts single samples. No channel count is kept, so interleaved
				// channels are read as one sequence. Example: 1,000,000 bytes of 16-bit data give
				// 500,000 samples, more than 16384, so this branch downsamples.
				if (width < sampleCount)
				{
					//Data drawing width is smaller than the number of samples available, so I'll need to do
					//some down sampling. I can use Interpolation and/or multiple samples to smooth the 
					//finished image.
					int sampleDensity = (int)(sampleCount/width);
					// Example: 500,000 / 16384 = 30 samples per point, which is kept. 1,000,000
					// samples would give 61, capped to 32 at the default rate. The density is at
					// least 1 here while OversamplingRate is at least 1.
					if (sampleDensity > this._OversamplingRate)
					{
						//Somewhat arbitrary cap to how much oversampling I'll do.
						sampleDensity = this._OversamplingRate;
					}
					// This works out to about 1, so the samples for one point are read roughly one
					// after another.
					float sampleInterval = (float)sampleCount / (width * ((float)sampleCount / (float)width));
					// Start of point i, in samples. Example: 500,000 / 16384 ≈ 30.52, so point 100
					// starts near sample 3052.
					float sampleIntervalScalar = (float)sampleCount / (float)width;
					float currentLocation = 0;
					for (int i=0; i<width; i++)
					{
						currentLocation = i * sampleIntervalScalar;
						inStreamFile.Seek(this._WaveformDataStreamOffset + (long)currentLocation * (this._WaveformDataStreamBitDepth / 8), SeekOrigin.Begin);

						//incremental progress indicator
						this._Progress = progressInterval * i;

						ArrayList samples = new ArrayList();
						for (int j=0; j<sampleDensity; j++)
						{
							short currentSample = 0;
							if (this._WaveformDataStreamBitDepth == 16)
							{
								currentSample = inReader.ReadInt16();
								currentLocation = Math.Min((this._WaveformDataStreamLength - 2), (currentLocation + sampleInterval));
								int positionCorrect = (int)(currentLocation * 2);
								// The location is in samples, and doubling gives bytes, rounded up
								// to even so reads stay on sample boundaries. Example: 10.6 gives
								// 21, which becomes 22.
								if ((positionCorrect % 2) == 1)
								{
									//ensure that this is NOT an odd number
									positionCorrect++;
								}
								inStreamFile.Seek(this._WaveformDataStreamOffset + positionCorrect, SeekOrigin.Begin);
							}
							else
							{
								// 8-bit data is unsigned around 128. Shifting and subtracting
								// 32768 maps 0..255 to -32768..32512, with 128 mapping to 0.
								currentSample = (short)((inReader.ReadByte() << 8) - 32768);
								currentLocation = Math.Min((this._WaveformDataStreamLength - 1), (currentLocation + sampleInterval));
								inStreamFile.Seek(this._WaveformDataStreamOffset + (long)currentLocation, SeekOrigin.Begin);
							}
							samples.Add(currentSample);
						}
						samples.Sort();
						outArray[i][0] = (short)samples[0];
						// This is the upper median of the sorted samples, while DrawWaveformImage
						// takes the lower one.
						outArray[i][1] = (short)samples[(samples.Count / 2)];
						outArray[i][2] = (short)samples[samples.Count-1];
					}
				}
				else
				{
					//Data drawing width is greater than the number of samples available, so I'll need to
					//do some up sampling. The fastest way is to simply repeat samples until the quota is
					//filled.

					//data array position counter
					float sampleInterval = (float)sampleCount / width;
					// Example: 4096 samples give an interval of 0.25, so each sample fills about
					// four points.
					float sampleCounter = 0;
					short currentSample = 0;

					//prime the currentSample variable
					if (this._WaveformDataStreamBitDepth == 16)
					{
						currentSample = inReader.ReadInt16();
					}
					else
					{
						currentSample = (short)((inReader.ReadByte() << 8) - 32768);
					}

					for (int i=0; i<width; i ++)
					{
						//incremental progress indicator
						this._Progress = progressInterval * i;

						// A new sample is read only after the counter passes 1, and subtracting 1
						// keeps the fractional part.
						if (sampleCounter > 1)
						{
							//processed enough samples that I need to pull a new one.
							if (this._WaveformDataStreamBitDepth == 16)
							{
								currentSample = inReader.ReadInt16();
							}
							else
							{
								currentSample = (short)((inReader.ReadByte() << 8) - 32768);
							}
							sampleCounter--;
						}
						outArray[i][0] = currentSample;
						outArray[i][1] = currentSample;
						outArray[i][2] = currentSample;
						sampleCounter += sampleInterval;
					}
				}
			}
			finally
			{
				// Closing the reader also closes the file stream.
				inReader.Close();
			}

			this._IsLoadingData = false;
			return outArray;
		}

		/// <summary>
		/// Overridden OnPaint event
		/// </summary>
		/// <param name="pe">PaintEventArgs object</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			Bitmap image;
			Graphics g;

			// Loading and drawing run on the drawing thread. These branches only show the grid and
			// the shared _Progress.
			if (this._IsLoadingData)
			{
				image = new Bitmap(this.Width, this.Height);
				g = Graphics.FromImage(image);
				DrawGrid(g);
				int progressInt = (int)(100 * this._Progress);
				DisplayMessage(g, "Reading Waveform Data: " + progressInt + "%");
			}
			else if (this._IsDrawing)
			{
				image = new Bitmap(this.Width, this.Height);
				g = Graphics.FromImage(image);
				DrawGrid(g);
				int progressInt = (int)(100 * this._Progress);
				DisplayMessage(g, "Drawing Waveform: " + progressInt + "%");
			}
			else
			{
				// This is a copy, so the cursor is drawn without touching the cached image.
				image = new Bitmap(this._WaveformImage);
				g = Graphics.FromImage(image);
				
				Pen p = new Pen(this._CursorColour, 3);
				// Example: width 400 and position 0.25 put the cursor at x = 100.
				int position = (int)(this.Width * this._CursorPosition);
				Point top = new Point(position, 0);
				Point bottom = new Point(position, this.Height);

				if (this._WaveformDataStreamPath !=  null)
				{
					g.DrawLine(p, top, bottom);
				}
			}
			g.Dispose();
			// The displayed image is replaced before the old one is disposed, so the picture box
			// never holds a disposed image.
			Image priorImage = imgDisplay.Image;
			imgDisplay.Image = image;
			if (priorImage != null)
			{
				priorImage.Dispose();
			}
		}

		/// <summary>
		/// Clears the image
		/// </summary>
		/// <param name="g">Reference to the image graphics object</param>
		/// <param name="backgroundColour">The colour to clear the image to</param>
		protected void Clear(Graphics g, Color backgroundColour)
		{
			Rectangle clearRectangle = new Rectangle(0, 0, this.Width, this.Height);
			SolidBrush brush = new SolidBrush(backgroundColour);
			g.FillRectangle(brush, clearRectangle);
		}

		/// <summary>
		/// Centers a text message between the edges of the control
		/// </summary>
		/// <param name="text">The message to center</param>
		protected void DisplayMessage(Graphics g, string text)
		{
			//determine top-left of string to center it
			SizeF messageSize = g.MeasureString(text, this.Font);
			// Text wider than the control gives a negative left, so it is clipped on both sides.
			int labelLeft = (this.Width - (int)messageSize.Width) / 2;
			int labelTop = (this.Height - (int)messageSize.Height) / 2;

			SolidBrush waveBrush = new SolidBrush(this._WaveformColour);
			g.DrawString(text, this.Font, waveBrush, labelLeft, labelTop);
		}

		/// <summary>
		/// Overridden OnResize method
		/// </summary>
		/// <param name="eventargs">The event passed back</param>
		protected override void OnResize(EventArgs eventargs)
		{
			base.OnResize(eventargs);
			// This redraws from the cached array. The file is reread only after SetStream.
			CreateWaveformImageThreaded();
			this.Invalidate();
		}
		#endregion

		
		
		#region Implemented Interface Accessors
		#region IProgress
		/// <summary>
		/// Gets the amount of progress made, where 1.0 means 100% completed
		/// </summary>
		/// <returns>The amount of time completed, where 1.0 means 100% completed</returns>
		public double Progress()
		{
			return _Progress;
		}
		#endregion		
		#endregion
	
		#region Delegates
		/// <summary>
		/// Handler for a click on the waveform
		/// </summary>
		/// <param name="sender">The object calling the event</param>
		/// <param name="e">The event passed back</param>
		public delegate void WaveformClickedDelegate(Object sender, System.EventArgs e);
		#endregion
		#endregion		
	}
}
