using System;

namespace GarvoVo.Shared
{
	/// <summary>
	/// A parameter was given a value that it cannot take
	/// </summary>
	public class InvalidParameterValueException : Exception
	{
		public InvalidParameterValueException(string message) : base(message)
		{
		}
	}
}
