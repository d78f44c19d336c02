/*
 * Holds a name and value that cannot change after construction and are keyed by the name; the
 * internal constructor accepts null for either.
 */
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
namespace Prism.Libraries.QuestionComposition.UalClient
{
	public sealed class ConnectionStringProperty : IDictionaryElement
	{
		string _Name;
		string _Value;

		internal ConnectionStringProperty(string name, string value)
		{
			_Name = name;
			_Value = value;
		}

		public string Name
		{
			get { return _Name; }
		}

		public string Value
		{
			get { return _Value; }
		}

		object IDictionaryElement.Key
		{
			get { return this.Name; }
		}

	}

}
