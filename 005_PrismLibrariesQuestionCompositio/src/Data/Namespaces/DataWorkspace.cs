/*
 * Ties a required data source to a collection of namespace elements.
 */
using System;

using Prism.Libraries.QuestionComposition.UalClient;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Libraries.QuestionComposition.Data.Namespaces
{
	public class DataWorkspace
	{
		private DataSource datasource;
		private NamespaceElementCollection elements;

		public DataWorkspace(DataSource dataSource)
		{
			if (dataSource == null) {
				throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("dataSource"));
			}

			datasource = dataSource;
			elements   = new NamespaceElementCollection();
		}

		public DataSource DataSource
		{
			get
			{
				return datasource;
			}
		}

		public NamespaceElementCollection Elements
		{
			get
			{
				return elements;
			}
		}

		/// <summary>
		/// Recomputed from Elements on every read and returned as a clone, so adding to or removing
		/// from the result never changes the workspace.
		/// </summary>
		public NamespaceCollection Namespaces
		{
			get
			{
				return Elements.GetNamespaces();
			}
		}
	}
}
