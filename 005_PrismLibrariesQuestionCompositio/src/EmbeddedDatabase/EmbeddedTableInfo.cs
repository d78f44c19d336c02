using System;
using System.Collections;

using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Databases;

namespace Prism.Libraries.QuestionComposition.EmbeddedDatabase
{
	/// <summary>
	/// Read-only description of an embedded table: the name users see, the physical table name,
	/// whether that table exists, and its access and modification times.
	/// </summary>
	public class EmbeddedTableInfo
	{
		private string userDefinedName;
		private string physicalTableName;
		private bool physicalTableExists;
		private DateTime lastAccessed;
		private DateTime lastModified;
		
		/// <summary>
		/// Argument order differs from the field order: modified time comes before accessed time,
		/// and the physical name comes before the user-defined name.
		/// </summary>
		internal EmbeddedTableInfo(DateTime lastModified, DateTime lastAccessed, string physicalTableName, string userDefinedName, bool physicalTableExists)
		{
			this.userDefinedName = userDefinedName;
			this.lastModified = lastModified;
			this.lastAccessed = lastAccessed;
			this.physicalTableName = physicalTableName;
			this.physicalTableExists = physicalTableExists;
		}

		#region Properties

		public string UserDefinedName
		{
			get{ return this.userDefinedName; }
		}

		public string PhysicalTableName
		{
			get{ return this.physicalTableName; }
		}

		public bool PhysicalTableExists
		{
			get{ return this.physicalTableExists; }
		}

		public DateTime LastModified
		{
			get{ return this.lastModified; }
		}

		public DateTime LastAccessed
		{
			get{ return this.lastAccessed; }
		}

		#endregion Properties
	}

	/// <summary>
	/// This collection represents a table consiting of <code>EmbeddedTable</code> objects.
	/// </summary>
	public class EmbeddedTableInfoCollection : Prism.Runtime.Common.Collections.CollectionBase 
	{
		#region Construction

		/// <summary>
		/// Creates a new instance of <code>EmbeddedTableCollection</code>.
		/// </summary>
		public EmbeddedTableInfoCollection() : base()
		{
			this.list = new ArrayList();
		}

		#endregion Construction
		#region Expanded Functionality

		// No user settings for remove because designed not to be altered on user's behalf.

		/// <summary>
		/// Appends the specified <code>EmbeddedTable</code> object.
		/// </summary>
		/// <param name="tableInfo">The object to add to the collection.</param>
		internal void Add(EmbeddedTableInfo tableInfo)
		{
			base.BAdd(tableInfo);
		}

		public int IndexOf(EmbeddedTableInfo tableInfo)
		{
			return base.BIndexOf(tableInfo);
		}

		public bool Contains(EmbeddedTableInfo tableInfo)
		{
			return base.BContains(tableInfo);
		}

		public new EmbeddedTableInfo this[int index]
		{
			// Returns null, not an exception, if the stored element is not an EmbeddedTableInfo.
			get { return this.BGetElementAt(index) as EmbeddedTableInfo; }
		}

		#endregion Expanded Functionality
	}
}
