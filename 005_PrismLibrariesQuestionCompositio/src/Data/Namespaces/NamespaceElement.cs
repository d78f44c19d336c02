/*
 * Binds a non-null identifier to a non-null value, which may be a Namespace or any other object.
 * The identifier is the element's dictionary key.
 */
using System;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Data.Namespaces
{
	public class NamespaceElement : IDictionaryElement
	{
		private string identifier;
		private object val;

		public NamespaceElement(string identifier, object value)
		{
			if (identifier == null) {
				throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("identifier"));
			}

			if (value == null) {
				throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("value"));
			}

			// Both fields are fixed after construction, so an element's key and value never change
			// while it sits in a collection.
			this.identifier = identifier;
			this.val = value;
		}

		public string Identifier
		{
			get
			{
				return identifier;
			}
		}

		public object Value
		{
			get
			{
				return val;
			}
		}

		#region IDictionaryElement Members
		object IDictionaryElement.Key
		{
			get
			{
				return Identifier;
			}
		}
		#endregion
	}
}
