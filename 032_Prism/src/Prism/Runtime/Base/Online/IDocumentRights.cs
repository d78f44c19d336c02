/*
 * Author and viewer name lists, plus flags that open viewing or authoring to everyone.
 */
namespace Prism.Runtime.Base.Online
{
	public interface IDocumentRights
	{
		string[] Authors
		{
			get;
		}

		string[] Viewers
		{
			get;
		}

		bool AllCanView
		{
			get;
		}

		bool AllCanAuthor
		{
			get;
		}
	}
}
