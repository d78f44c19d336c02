namespace Prism.Runtime.Base
{
	/// <summary>
	/// Handler of a cancelable event; setting args.Cancel vetoes what the event announces.
	/// </summary>
	public delegate void CancelableHandler<T>(object sender, CancelableArgs<T> args);
}
