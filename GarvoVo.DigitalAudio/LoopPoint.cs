namespace GarvoVo.DigitalAudio
{
	/// <summary>
	/// Public view is read-only; only derived classes can change the bounds after construction.
	/// </summary>
	public class LoopPoint
	{
		//Start of the looped section
		protected long _Start;
		/// <summary>
		/// Start of the looped section
		/// </summary>
		public long Start { get { return this._Start; } }

		//End of the looped section
		protected long _End;
		/// <summary>
		/// End of the looped section
		/// </summary>
		public long End { get { return this._End; } }

		public LoopPoint(long start, long end)
		{
			this._Start = start;
			this._End = end;
		}
	}
}
