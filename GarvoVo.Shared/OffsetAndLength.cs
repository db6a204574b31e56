namespace GarvoVo.Shared
{
	public class OffsetAndLength
	{
		//Offset of the section, in bytes
		protected long _Offset;
		/// <summary>
		/// Offset of the section, in bytes
		/// </summary>
		public long Offset { get { return this._Offset; } }

		//Length of the section, in bytes
		protected long _Length;
		/// <summary>
		/// Length of the section, in bytes
		/// </summary>
		public long Length { get { return this._Length; } }

		public OffsetAndLength(long offset, long length)
		{
			this._Offset = offset;
			this._Length = length;
		}
	}
}
