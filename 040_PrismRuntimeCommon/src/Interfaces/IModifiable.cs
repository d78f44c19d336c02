/*
 * An object with a settable long modification stamp and a read-only key and caption.
 */
namespace Prism.Runtime.Common.Interfaces
{
	public interface IModifiable
	{
		long LastModified
		{
			get;
			set;
		}

		string ObjectKey
		{
			get;
		}

		string Caption
		{
			get;
		}
	}
}
