using System;

namespace GarvoVo.Shared
{
	/// <summary>
	/// A file or stream is not in the format that was expected
	/// </summary>
	public class InvalidFileFormatException : Exception
	{
		public InvalidFileFormatException(string message) : base(message)
		{
		}
	}
}
