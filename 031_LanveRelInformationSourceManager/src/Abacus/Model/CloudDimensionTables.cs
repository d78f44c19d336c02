using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// Contains a collection of <see cref="DimensionTable"/> items.
	/// </summary>
	public class DimensionTables : ObservableCollection<DimensionTable>
	{
		/// <summary>
		/// Determines whether the current <see cref="CloudDimensionTables"/> contains
		/// a specific dimension table using its column ID.
		/// </summary>
		/// <param name="column">The column to Contains.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="DimensionTables"/> instance 
		/// contains the specified Column ID; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(Column column)
		{
			return this[column] != null;
		}

		/// <summary>
		/// Gets a <see cref="DimensionTable"/> object from the <see cref="DimensionTables"/>
		/// collection by its column ID.
		/// </summary>
		/// <param name="column">The column to search for.</param>
		/// <returns>The <see cref="DimensionTable"/> object, otherwise <see langword="null"/>.</returns>
		public DimensionTable this[Column column]
		{
			// A table is found by either a real or a virtual column; the first table holding the
			// column wins.
			get { return this.FirstOrDefault(dt => dt.Columns.Contains(column) || dt.VirtualColumns.Contains(column)); }
		}

		/// <summary>
		/// Determines whether the current <see cref="CloudDimensionTables"/> contains
		/// a specific dimension table name.
		/// </summary>
		/// <param name="name">The name to Contains.</param>
		/// <returns>
		/// <see langword="true"/> if the <see cref="DimensionTables"/> instance contains
		/// the specified dimension table name; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(string name)
		{
			return this[name] != null;
		}

		/// <summary>
		/// Gets a <see cref="DimensionTable"/> object from the <see cref="DimensionTables"/>
		/// collection by its name.
		/// </summary>
		/// <param name="name">The name to search for.</param>
		/// <returns>The <see cref="DimensionTable"/> object, otherwise <see langword="null"/>.</returns>
		public DimensionTable this[string name]
		{
			// Table names are compared ignoring case, the same rule used for the duplicate check.
			get { return this.FirstOrDefault(dt => dt.Name.Equals(name, StringComparison.OrdinalIgnoreCase)); }
		}
	}

	/// <summary>
	/// Contains a collection of <see cref="DimensionTable"/> items.
	/// </summary>
	public class CloudDimensionTables : DimensionTables
	{
		Cloud _cloud;

		internal CloudDimensionTables(Cloud cloud)
		{
			_cloud = cloud;
		}

		internal CloudDimensionTables(Cloud cloud, XElement root)
			: this(cloud)
		{
			Load(root);
		}

		/// <summary>
		/// Conditionally adds a new <see cref="DimensionTable"/> from the given 
		/// <see cref="Column"/>.
		/// </summary>
		/// <param name="c">The <see cref="Column"/> to transpose.</param>
		void TryAddDimensionTable(Column c)
		{
			var dimTable = TryCreateDimensionTable(c);
			if (dimTable != null)
			{
				Add(dimTable);
			}
		}

		/// <summary>
		/// Conditionally creates a new <see cref="DimensionTable"/> from the given 
		/// <see cref="Column"/>.
		/// </summary>
		/// <param name="c">The <see cref="Column"/> to transpose.</param>
		/// <returns>
		/// The new <see cref="DimensionTable"/> or <see lang="null"/> if
		/// the new table is not required.
		/// </returns>
		DimensionTable TryCreateDimensionTable(Column c)
		{
			DimensionTable dt = null;

			var role = DimensionTable.GetRole(c);
			// A column whose role is Null gets no dimension table at all.
			if (role != DimensionTableRole.None)
			{
				// The name is derived from the column's name and passed through the name helper,
				// which receives the cloud as well.
				dt = new DimensionTable(_cloud, c, MetadataNames.GetValidDimensionTableName(_cloud, c.Name), role);
			}

			return dt;
		}

		/// <summary>
		/// Remove any <see cref="DimensionTable"/> that is not used by the engine anymore.
		/// </summary>
		/// <param name="c">The column that was removed.</param>
		internal void ReEvaluateOnColumnRemoved(Column c)
		{
			var dtable = this[c];
			if (dtable == null)
			{
				return;
			}

			// If the column is virtually merged but did not survive the merge, remove it:
			if (c.IsVirtuallyMerged || dtable.VirtualColumns.Contains(c))
			{
				if (dtable.VirtualColumns.Contains(c))
				{
					dtable.VirtualColumns.Remove(c);
				}

				// The flag is cleared even when the column was not listed among the table's
				// virtual columns.
				c.IsVirtuallyMerged = false;
				return;
			}

			// If the column is not virtually merged and won't survive, remove its
			// dimension table:
			Remove(dtable);
		}

		/// <summary>
		/// Create a new <see cref="DimensionTable"/> if needed.
		/// </summary>
		/// <param name="c">The column that was added.</param>
		internal void ReEvaluateOnColumnAdded(Column c)
		{
			// The table from the column's earlier state is dropped first, so a re-added column
			// never keeps a stale table; a null lookup result simply leaves nothing to remove.
			var dimTableOfEarlierState = this[c];
			Remove(dimTableOfEarlierState);

			// Hidden columns get no new table.
			if (c.IsVisible)
			{
				TryAddDimensionTable(c);
			}
		}

		/// <summary>
		/// Remove any <see cref="DimensionTable"/> that is not used by the engine anymore.
		/// </summary>
		/// <param name="mc">The <see cref="MergedColumn"/> that was modified.</param>
		/// <param name="c">The column that was added to the <see cref="MergedColumn"/>.</param>
		internal void ReEvaluateOnAdditionToMergedColumn(MergedColumn mc, Column c)
		{	
			var dtable = this[c];
			if (dtable == null)
			{
				return;
			}

			// If the column coming in is virtually merged, the extra column was already added
			// and should be removed:
			if (dtable.VirtualColumns.Count > 0 && dtable.VirtualColumns.Contains(c))
			{
				dtable.VirtualColumns.Remove(c);
				c.IsVirtuallyMerged = false;
				return;
			}


			// If the column can/will not be merged into the merged column, remove its
			// dimension table:
			Remove(dtable);
		}

		/// <summary>
		/// Create a new <see cref="DimensionTable"/> if needed.
		/// </summary>
		/// <param name="mc">The <see cref="MergedColumn"/> that was modified.</param>
		/// <param name="c">The column that was removed from the <see cref="MergedColumn"/>.</param>
		/// <param name="isremoving">
		/// <see langword="True" /> if the column is being completely removed from the
		/// cloud object this merged column is in, otherwise <see langword="false" />.
		/// </param>
		internal void ReEvaluateOnRemoveFromMergedColumn(MergedColumn mc, Column c, bool isremoving)
		{
			if (isremoving)
			{
				// Nothing needs to be done if
				// - the column ARE being removed completely from the cloud object AND
				// - the column is a virtually merged column, so no extra columns can be
				//   removed CLEANLY from the cube.
				if (this[c] != null)
				{
					ReEvaluateOnColumnRemoved(c);
				}
				return;
			}

			// If column CAN be merged into the merged column but IS NOT,
			// then ensure that it has its own dimension table:
			TryAddDimensionTable(c);
		}

		/// <summary>
		/// Gets a value determining whether the collection is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return Count == 0; }
		}

		void VerifyDimensionTableNonExistance(DimensionTable dt)
		{
			var me = this[dt.Name];
			if (me != null && !ReferenceEquals(me, dt))
			{
				throw new DimensionTableAlreadyExistsException(dt);
			}
		}

		/// <summary>
		/// Determines logic for inserting an item into the <see cref="DimensionTables"/> collection.
		/// </summary>
		/// <param name="index">Location where the item will be placed.</param>
		/// <param name="dt">Item to be inserted.</param>
		protected override void InsertItem(int index, DimensionTable dt)
		{
			VerifyDimensionTableNonExistance(dt);

			base.InsertItem(index, dt);

			_cloud.HandleDimensionTableAdded(this[index]);
		}

		/// <summary>
		/// Determines logic for adding an item to the <see cref="DimensionTables"/> collection.
		/// </summary>
		/// <param name="index">Index of the item to be replaced.</param>
		/// <param name="dt">The new value for the element at the specified index.</param>
		protected override void SetItem(int index, DimensionTable dt)
		{
			// Verify name is not already present in the collection (if the name is not the name of this item).
			if (dt.Name != this[index].Name)
			{
				VerifyDimensionTableNonExistance(dt);
			}

			// The old table is reported as removed before the replacement is reported as added.
			_cloud.HandleDimensionTableRemoved(this[index]);
			base.SetItem(index, dt);
			_cloud.HandleDimensionTableAdded(this[index]);
		}

		/// <summary>
		/// Removes an item from the <see cref="DimensionTables"/> collection.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		protected override void RemoveItem(int index)
		{
			// The table is captured first because after the base removal the index points at a
			// different item or is out of range.
			var dt = this[index];
			
			base.RemoveItem(index);

			// Unlike views, the cloud is notified after the table has left the list.
			_cloud.HandleDimensionTableRemoved(dt);
		}

		/// <summary>
		/// Removes all items from the <see cref="DimensionTables"/> collection.
		/// </summary>
		protected override void ClearItems()
		{
			var removed = this.ToList();

			base.ClearItems();

			foreach (var dt in removed)
			{
				_cloud.HandleDimensionTableRemoved(dt);
			}
		}

		/// <summary>
		/// Updates the current list with values from the specifed <see cref="Cloud"/>.
		/// </summary>
		/// <param name="dtables"><see cref="DimensionTables"/> to update from.</param>
		/// <param name="updateExitingOnly">When set to <see langword="true"/>, only objects already
		/// found in the <paramref name="dtables"/> will be updated (no new objects will be put into
		/// this list).</param>
		/// <param name="updateServerSideOnly">When set to <see langword="true"/>, only server-side
		/// properties will be updated on the existing objects.</param>
		public void Update(DimensionTables dtables, bool updateExitingOnly, bool updateServerSideOnly)
		{
			PrismNullArgumentException.VerifyNotNull(dtables, "dtables");

			// Remove any that are no longer present.
			if (!updateExitingOnly)
			{
				// The index advances only when nothing was removed, because RemoveAt shifts later
				// items down.
				for (int i = 0; i < Count; )
				{
					if (!dtables.Contains(this[i].Name))
					{
						RemoveAt(i);
					}
					else
					{
						i++;
					}
				}
			}

			foreach (var dt in dtables)
			{
				var me = this[dt.Name];
				if (me == null)
				{
					if (!updateExitingOnly)
					{
						// A new table is rebuilt from the source's XML so it belongs to this cloud
						// and shares no objects with the source.
						Add(new DimensionTable(_cloud, dt.GetXml()));
					}
				}
				else
				{
					// Existing tables are updated in place, keeping references held elsewhere
					// valid.
					me.Update(dt, updateServerSideOnly);
				}
			}
		}

		/// <summary>
		/// Converts the <see cref="DimensionTables"/> to its equivalent XML representation.
		/// </summary>
		/// <returns>The <see cref="XElement"/> representation of the <see cref="DimensionTables"/>.</returns>
		public XElement GetXml()
		{
			var root = new XElement("DimensionTables");
			for (int i = 0; i < Count; i++)
			{
				root.Add(this[i].GetXml());
			}
			return root;
		}

		/// <summary>
		/// Loads the <see cref="DimensionTables"/> from the provided <see cref="XElement"/>.
		/// </summary>
		/// <param name="root">The XML element that holds the class data.</param>
		internal void Load(XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");

			if (!IsEmpty)
			{
				// Clear bypasses RemoveItem; ClearItems reports each removed table to the cloud.
				Clear();
			}

			root = root.Get("DimensionTables", false);
			foreach (var elem in root.Elements())
			{
				Add(new DimensionTable(_cloud, elem));
			}
		}
	}
}
