using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;

namespace System.Dynamic
{
	/// <summary>
	/// P/I for dynamic object
	/// </summary>
	public interface IDynamicWrap
	{
		/// <summary>
		/// The property bag that represents the inner model of the object
		/// </summary>
		dynamic DynamicModel { get; }
	}

	/// <summary>
	/// An object that serves as a container of dynamic type to be used by WPF binding based objects
	/// </summary>
	public class DynamicWrap : IDynamicWrap
	{
		#region properties

		/// <remarks>
		/// The property has an additional level of indirection as it is used by the Binding mechanism
		/// </remarks>
		public dynamic DynamicModel { get; private set; }

		#endregion properties

		#region constructors

		public DynamicWrap(object model)
		{
			PrismNullArgumentException.VerifyNotNull(model, "model");
			DynamicModel = model;
		}

		#endregion constructors
	}
}

namespace System.Dynamic
{
	/// <summary>
	/// Extension form of <see cref="obj.As{T}(object)"/>.
	/// </summary>
	public static class ObjectAsExtensions
	{
		public static T As<T>(this object input)
		{
			return obj.As<T>(input);
		}
	}
}
