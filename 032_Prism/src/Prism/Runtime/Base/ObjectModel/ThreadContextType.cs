namespace Prism.Runtime.Base.ObjectModel
{
	public enum ThreadContextType
	{
		/// <summary>
		/// None is 0 and is the default.
		/// </summary>
		None,
		Current
	}
}
