namespace Prism.Runtime.Common
{
	/// <summary>
	/// This class is used to initialize the keys to the parameter hashtable.
	/// 
	/// It is not used as a static reference, but instead as a list to be initialized
	/// by the caller himself.
	/// </summary>
	public class ParameterKeys
	{
		/// <summary>
		/// Holds no state; instances carry nothing beyond the type itself.
		/// </summary>
		public ParameterKeys(){}
	}
}
