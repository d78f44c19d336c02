/*
 * Pairs a data-source name with a caption; both are fixed at construction, and only the name
 * serves as the dictionary key.
 */
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class DataSourceInfo : IDictionaryElement
	{
		string name;
		string caption;

		internal DataSourceInfo(string name, string caption)
		{
			this.name = name;
			this.caption = caption;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string Caption
		{
			get
			{
				return caption;
			}
		}

		object IDictionaryElement.Key
		{
			get
			{
				return Name;
			}
		}
	}
}
