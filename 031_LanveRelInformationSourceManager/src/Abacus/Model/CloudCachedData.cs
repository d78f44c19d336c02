using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// Represents a collection of all cached data.
	/// </summary>
	public class CloudCachedData : IXmlAble, IEnumerable<Data.CachedMember>
	{
		/// <summary>
		/// Members are kept in load or update order; lookups scan the whole list, so the first
		/// match for a column or table wins.
		/// </summary>
		List<Data.CachedMember> _members;
		
		internal CloudCachedData(Cloud cloud)
		{
			Cloud = cloud;
			_members = new List<Data.CachedMember>();
		}
		
		/// <summary>
		/// Gets the <see cref="Cloud"/> instance associated with this collection of elements.
		/// </summary>
		public Cloud Cloud { get; private set; }

		/// <summary>
		/// Gets the <see cref="CachedMember"/>s associated with the given column.
		/// </summary>
		/// <param name="c">The column to search for.</param>
		/// <returns>
		/// The <see cref="CachedMember"/>s associated with the given column.
		/// <see lang="Null"/> if the given column is <see lang="Null"/>.
		/// </returns>
		public IEnumerable<Data.CachedMember> this[Column c]
		{
			get
			{
				if (c == null)
				{
					return null;
				}

				// A merged column has no table of its own, so its members are found through the
				// dimension table that holds it, matched by table name only.
				if (c is MergedColumn)
				{
					var dtable = c.Cloud.DimensionTables[c];
					if (dtable == null)
					{
						// An empty list rather than null, so callers can tell "no dimension table"
						// from a null column.
						return new List<Data.CachedMember>(0);
					}

					return this.Where(m => m.TableName.Equals(dtable.Name));
				}

				// Both table and column name must match exactly, using the default case-sensitive
				// string comparison.
				return this.Where(m =>m.TableName.Equals(c.Table.Name) && m.ColumnName.Equals(c.Name));
			}
		}

		/// <summary>
		/// Gets the <see cref="CachedMember"/>s associated with the given dimension.
		/// </summary>
		/// <param name="d">The dimension to search for.</param>
		/// <returns>
		/// The <see cref="CachedMember"/>s associated with the given dimension.
		/// <see lang="Null"/> if the given dimension is <see lang="Null"/>.
		/// </returns>
		public IEnumerable<Data.CachedMember> this[Dimension d]
		{
			get
			{
				if (d == null)
				{
					return null;
				}

				// A dimension resolves to its underlying column, so a merged column behind it
				// takes the dimension-table path above.
				return this[d.Column.Column];
			}
		}

		/// <summary>
		/// Converts the <see cref="CloudCachedData"/> to its equivalent <see cref="XElement"/> representation.
		/// </summary>
		/// <returns>The <see cref="XElement"/> representation of the <see cref="CloudCachedData"/>.</returns>
		public XElement GetXml()
		{
			var root = new XElement(GetType().Name);
			root.Add(_members.Select(m => m.GetXml()));
			return root;
		}

		/// <summary>
		/// Loads the <see cref="CloudCachedData"/> from the provided <see cref="XElement"/>.
		/// </summary>
		/// <param name="root">'<see cref="XElement"/>' XML element that holds the class data.</param>
		public void LoadXml(XElement root)
		{
			// A null result means the element for this collection is absent, and the current
			// members are then left untouched.
			root = root.Get(this, true);
			if (root == null)
			{
				return;
			}

			_members = new List<Data.CachedMember>();
			// Elements that do not produce a member are dropped instead of stored as null entries.
			_members.AddRange(root.Elements().Select(lmnt => Data.CachedMember.Create(Cloud, lmnt)).Where(m => m != null));
		}

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="CachedMember"/>.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator<Data.CachedMember> GetEnumerator()
        {
			return _members.GetEnumerator();
        }

        /// <summary>
        /// Returns an enumerator that iterates through the <see cref="CachedMember"/>.
        /// </summary>
        /// <returns>The enumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
			return _members.GetEnumerator();
        }

		/// <summary>
		/// Updates the current list with values from the specifed <see cref="CloudCachedData"/>
		/// </summary>
		/// <param name="cachedData"><see cref="CloudCachedData"/> to update from.</param>
		public void Update(CloudCachedData cachedData)
		{
			var toAdd = new List<Data.CachedMember>();
			
			foreach (var m in cachedData)
			{
				// A member counts as the same when its type value, runtime class, column and table
				// all match; a match is replaced rather than kept twice.
				var me = _members.FirstOrDefault(mm =>
					mm.Type == m.Type &&
					mm.GetType() == m.GetType() &&
					mm.ColumnName == m.ColumnName &&
					mm.TableName == m.TableName);

				if (me != null)
				{
					_members.Remove(me);
				}
				// Clones are bound to this collection's cloud, so the source collection's objects
				// are never shared.
				toAdd.Add(Data.CachedMember.CreateClone(Cloud, m));
			}

			// Replacements are appended after the loop, so a replaced member moves to the end of
			// the list.
			_members.AddRange(toAdd);
		}
	}
}
