namespace Prism.Runtime.Base
{
	/// <summary>
	/// Handler that takes one argument and returns nothing.
	/// </summary>
	public delegate void GenericCallback<T>(T arg);

	/// <summary>
	/// Handler with no arguments that returns a value.
	/// </summary>
	public delegate TResult GenericReturnCallback<TResult>();

	/// <summary>
	/// Handler that takes one argument and returns a value.
	/// </summary>
	public delegate TResult GenericArgReturnCallback<TArg, TResult>(TArg arg);
}
