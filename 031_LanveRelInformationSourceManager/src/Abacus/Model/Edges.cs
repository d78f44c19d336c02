using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// A collection of <see cref="Edge"/>s.
	/// </summary>
	public class Edges : BindableCollection<Edge>
	{
		/// <summary>
		/// Gets a value that determines whether this <see cref="Edges"/> will allow changes.
		/// </summary>
		public bool IsReadonly
		{
			get;
			internal set;
		}

		/// <summary>
		/// Gets a value determining whether the collection is empty.
		/// </summary>
		public bool IsEmpty
		{
			get { return Count == 0; }
		}

		/// <summary>
		/// Determines whether the current <see cref="Edges"/> contains
		/// two specific <see cref="Column"/>s.
		/// </summary>
		/// <param name="start">The start column to search for.</param>
		/// <param name="end">The end column to search for.</param>
		/// <returns>
		/// <see langword="true" /> if the <see cref="Edges"/> instance contains
		/// the specified start and end columns; otherwise, <see langword="false"/>.
		/// </returns>
		public bool Contains(Column start, Column end)
		{
			return this[start, end] != null;
		}

		/// <summary>
		/// Gets an <see cref="Edge" /> object from the <see cref="Edges" />
		/// collection by its start and end columns.
		/// </summary>
		/// <param name="start">The start column to search for.</param>
		/// <param name="end">The end column to search for.</param>
		/// <returns>
		/// The <see cref="Edge" /> object, otherwise <see langword="null" />.
		/// </returns>
		public Edge this[Column start, Column end]
		{
			// Edges are directed: swapping start and end finds a different edge or none, and
			// matching is by reference equality.
			get { return this.FirstOrDefault(e => e.Start == start && e.End == end); }
		}

		///<summary>
		/// Determines logic to insert an item into Edges collection.
		///</summary>
		///<param name="index">Location where the item will be placed.</param>
		///<param name="e">Item to be inserted.</param>
		protected override void InsertItem(int index, Edge e)
		{
			// Every mutation path is guarded, so only code that can switch this flag can change a
			// read-only collection.
			if (IsReadonly)
			{
				throw new System.InvalidOperationException("Edges collection is set to ReadOnly and cannot be changed");
			}
			base.InsertItem(index, e);
		}

		///<summary>
		/// Determines logic to set an item to Edges collection..
		///</summary>
		///<param name="index">Location where the item will be placed.</param>
		///<param name="e">Item to be set.</param>
		protected override void SetItem(int index, Edge e)
		{
			if (IsReadonly)
			{
				throw new System.InvalidOperationException("Edges collection is set to ReadOnly and cannot be changed");
			}
			base.SetItem(index, e);
		}

		/// <summary>
		/// Determines logic to clear all items from Edges collection.
		/// </summary>
		protected override void ClearItems()
		{
			if (IsReadonly)
			{
				throw new System.InvalidOperationException("Edges collection is set to ReadOnly and cannot be changed");
			}
			base.ClearItems();
		}

		/// <summary>
		/// Determines logic to remove an item from Edges collection
		/// </summary>
		/// <param name="index">The index for the element that will be removed.</param>
		protected override void RemoveItem(int index)
		{
			if (IsReadonly)
			{
				throw new System.InvalidOperationException("Edges collection is set to ReadOnly and cannot be changed");
			}
			base.RemoveItem(index);
		}
	}

	/// <summary>
	/// A collection of <see cref="Edge"/>s tied to <see cref="Cloud"/>.
	/// </summary>
	public class CloudMergedColumnEdges : Edges
	{
		Cloud _cloud;

		internal CloudMergedColumnEdges(Cloud cloud)
		{
			_cloud = cloud;
			// This collection is read-only by default; its own methods lift the flag only around
			// their changes.
			IsReadonly = true;
		}

		internal CloudMergedColumnEdges(Cloud cloud, XElement root)
			: this(cloud)
		{
			Load(root);
			// Load already restores the flag; setting it again keeps the collection read-only
			// whatever Load left behind.
			IsReadonly = true;
		}

		/// <summary>
		/// Conditionally removes an <see cref="Edge"/>.
		/// </summary>
		/// <param name="s">The start of the edge to remove.</param>
		/// <param name="e">The end of the edge to remove.</param>
		/// <returns>
		/// <see langword="true"/> if the object is removed, otherwise <see langword="false" />.
		/// </returns>
		internal bool Remove(Column s, Column e)
		{
			// Null ends remove nothing and report false instead of throwing.
			if (s == null || e == null)
			{
				return false;
			}

			var prev = Count;

			IsReadonly = false;
			// Every duplicate edge with the same ends is removed, not only the first.
			RemoveAll(edge => edge.Start == s && edge.End == e);
			IsReadonly = true;

			// The result compares counts, so it is true only when at least one edge actually went.
			return Count != prev;
		}

		/// <summary>
		/// Conditionally adds a new <see cref="Edge"/> object.
		/// </summary>
		/// <param name="s">The start of the edge to add.</param>
		/// <param name="e">The end of the edge to add.</param>
		internal void TryAdd(Column s, MergedColumn e)
		{
			if (s == null || e == null)
			{
				return;
			}

			// Existing pairs are skipped, so one start and merged column never produce two edges.
			if (Contains(s, e))
			{
				return;
			}

			IsReadonly = false;
			Add(new Edge(_cloud, s, e));
			IsReadonly = true;
		}

		/// <summary>
		/// Conditionally adds all available columns of a merged column to the edges collection.
		/// </summary>
		/// <param name="mc">The merged column, the columns of which will be added.</param>
		internal void TryAddAll(MergedColumn mc)
		{
			if (mc == null)
			{
				return;
			}

			var newColumns = mc.Columns
				.Where(c => !Contains(c, mc));

			IsReadonly = false;
			// To enumerate
			foreach (var c in newColumns.ToArray())
			{
				Add(new Edge(_cloud, c, mc));
			}
			IsReadonly = true;
		}

		/// <summary>
		/// Conditionally removes all partial <see cref="Edge"/> of the given　<see cref="MergedColumn"/>.
		/// </summary>
		/// <param name="mc">The merged column, the edges of which will be removed.</param>
		internal void TryRemoveAll(MergedColumn mc)
		{
			if (mc == null)
			{
				return;
			}

			// Find the edges of the merged column
			var edges = mc.Columns
				.Select(c => new { column = c, edge = this[c, mc] })
				.Where(a => a.edge != null)
				.Select(a => a.edge);

			// To enumerate
			IsReadonly = false;
			// The edges are collected first, since removing while the lazy query still scans this
			// collection would change it mid-enumeration.
			foreach (var edge in edges.ToArray())
			{
				Remove(edge);
			}
			IsReadonly = true;
		}

		/// <summary>
		/// Converts the <see cref="Edges"/> to its equivalent <see cref="XElement"/> representation.
		/// </summary>
		/// <returns>The <see cref="XElement"/> representation of the <see cref="Edges"/>.</returns>
		public XElement GetXml()
		{
			var root = new XElement("Edges");
			for (int i = 0; i < Count; i++)
			{
				root.Add(this[i].GetXml());
			}
			return root;
		}

		/// <summary>
		/// Loads the <see cref="Edges"/> from the provided <see cref="XElement"/>.
		/// </summary>
		/// <param name="root">The <see cref="XElement"/> representation of the <see cref="Edges"/>.</param>
		internal void Load(XElement root)
		{
			Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(root, "root");

			if (!IsEmpty)
			{
				// Clear runs with the read-only flag lifted, so existing edges are removed first.
				IsReadonly = false;
				Clear();
			}

			root = root.Get("Edges", false);
			IsReadonly = false;
			foreach (var elem in root.Elements())
			{
				var e = new Edge(_cloud);
				e.LoadXml(elem);
				// Edges come only from XML and are not checked for duplicates during the load.
				Add(e);
			}
			IsReadonly = true;
		}
	}
}
