/*
 * Holds one XML-serializable attachment that can be read or replaced.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public interface IHoldAttachment
	{
		IXmlAble Attachment
		{
			get;
			set;
		}
	}
}
