namespace GarvoVo.Shared
{
	/// <summary>
	/// An object whose long-running work reports how far it has come
	/// </summary>
	public interface IProgress
	{
		/// <summary>
		/// Gets the amount of progress made, where 1.0 means 100% completed
		/// </summary>
		double Progress();
	}
}
