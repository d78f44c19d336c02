using System;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Metadata
{
	/// <summary>
	///     Abstract impletation of a meta data object.
	/// </summary>
	public class MetaDataBase : IMetaData, IDictionaryElement
	{

		#region Construction
		protected MetaDataBase(string baseColumn, string caption)
		{
			// The base column is required because it also becomes the Key.
			if (baseColumn == null) throw new System.ArgumentNullException("baseColumn");
			this.caption = (caption != null) ? caption : baseColumn;
			this.baseColumn = baseColumn;
			this.key = this.BaseColumn;
		}
		#endregion Construction

		#region Properties

		/// <summary>
		///     The base column of the meta data.  This property is read-only.
		/// </summary>
		public string BaseColumn
		{
			get
			{
				return this.baseColumn;
			}
		}

		/// <summary>
		///     The caption of the meta data.
		/// </summary>
		public string Caption
		{
			get
			{
				return this.caption;
			}
			set
			{
				// A null caption is stored as empty, so Caption never returns null after being
				// set.
				if (value != null) this.caption = value;
				else this.caption = string.Empty;
			}
		}

		/// <summary>
		///		The unique name of the meta data.
		/// </summary>
		public string UniqueName
		{
			get
			{
				return this.uniqueName;
			}
			set
			{
				this.uniqueName = value;
			}
		}
		#endregion

		#region IMetaDataKey Members

		/// <summary>
		///		Unique key 
		/// </summary>
		public virtual Object Key
		{
			get
			{
				return this.key;
			}

			// The key is always stored as a string. A null value throws on ToString.
			internal set
			{
				this.key = value.ToString();
			}
		}
		#endregion Properties

		#region Member Variables
		private string key;
		protected string baseColumn;
		protected string caption;
		protected string uniqueName;

		#endregion Member Variables
	}
}
