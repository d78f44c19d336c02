namespace Prism.Runtime.Base
{
	/// <summary>
	/// Handler of an event whose arguments carry one value of type T.
	/// </summary>
	public delegate void GenericHandler<T>(object sender, GenericArgs<T> args);
}
