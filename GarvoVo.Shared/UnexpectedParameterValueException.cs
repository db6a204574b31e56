using System;

namespace GarvoVo.Shared
{
	/// <summary>
	/// A value read from a file or stream disagrees with the value calculated from the others
	/// </summary>
	public class UnexpectedParameterValueException : Exception
	{
		public UnexpectedParameterValueException(string message) : base(message)
		{
		}
	}
}
