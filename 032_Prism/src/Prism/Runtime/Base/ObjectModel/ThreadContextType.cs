namespace Prism.Runtime.Base.ObjectModel
{
	public enum ThreadContextType
	{
		/// <summary>
		/// None is 0 and is the default.
		/// </summary>
		None,
		Current,
		// Own values: the owner's thread / the dispatcher's thread / a background thread (no
		// thread is captured for them).
		Owner,
		Dispatcher,
		Background,
		// Other names callers use for Current.
		Client = Current,
		Sync = Current,
		Full = Current,
		Primary = Current,
		Creation = Current,
		Any = None,
		Process = 5


	}
}
