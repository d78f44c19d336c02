/*
 * A named node that owns its own collection of namespace elements; those elements may hold further
 * Namespace objects and so form a tree.
 */
using System;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data.Namespaces
{
	public class Namespace : IDictionaryElement
	{
		private string					name;
		private NamespaceElementCollection	elements;

		public Namespace(string name)
		{
			// The name is the dictionary key that NamespaceCollection uses, so a null name is
			// refused up front.
			if (name == null) {
				throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("name"));
			}

			this.name	= name;
			this.elements = new NamespaceElementCollection();
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public NamespaceElementCollection Elements
		{
			get
			{
				return elements;
			}
		}

		public NamespaceCollection Namespaces
		{
			get
			{
				return Elements.GetNamespaces();
			}
		}

		#region IDictionaryElement Members
		object IDictionaryElement.Key	{
			get {
				return Name;
			}
		}
		#endregion
	}
}
