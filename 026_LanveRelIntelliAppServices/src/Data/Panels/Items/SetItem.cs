using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections.Specialized;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.InformationSourceManager.Tools;

using Prism.Runtime.AES.Tools;
using LanveRel.InformationSourceManager.Dimensions; 
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{
	/// <summary>
	/// Describes a dimension in the datapanel which can be measure dimension in case that the InformationSource
	/// within AIS does not not propose some special one.
	/// </summary>
	public class SetItem : DataPanelItem
	{
		AggregationCollection _aggregations;

		/// <summary>
		/// Gets the aggregations property.
		/// </summary>
		/// <value>The aggregations.</value>
		public AggregationCollection Aggregations {
			// The getter creates the collection through the private setter, so even a lazily
			// created collection gets the change handler attached.
			get { 
				if (_aggregations == null) {
					Aggregations = new AggregationCollection();
				}
				return _aggregations; 
			}

			private set {
				// Detach the handler from the old collection first, so it raises no more
				// notifications for this item after being replaced.
				if (_aggregations != null) {
					_aggregations.CollectionChanged -= HandleAggregationsChanged;
				}

				_aggregations = value;

				if (_aggregations != null) {
					_aggregations.CollectionChanged += HandleAggregationsChanged;
				}
			}
		}

		/// <summary>
		/// Gets the presence of aggregations property.
		/// </summary>
		/// <value>The aggregations.</value>
		public bool HasAggregations {
			// Reads the field instead of the property, so checking never creates an empty
			// collection as a side effect.
			get { return _aggregations != null && !_aggregations.IsEmpty; }
		}

		void SerializeAggregations (XmlTextWriter writer, string ssid) {
			// With no aggregations nothing is written, and DeserializeAggregations then finds no
			// "SetItem.Aggregations" element and leaves the collection unset.
			if (!HasAggregations) { 
				return;
			}

			writer.WriteStartElement("SetItem.Aggregations");
			IobjectTools.Save(Aggregations, writer, ssid);
			writer.WriteEndElement();
		}

		void DeserializeAggregations (XmlTextReader reader, string ssid) {
			// Runs only when the reader is already on the aggregations element; otherwise the
			// reader is left where it is.
			if (!reader.Name.Equals("SetItem.Aggregations")) {
				return;
			}

			// Steps past the start element to the saved object, then past the end element after
			// it, so the reader ends up after this block.
			reader.Read();
			Aggregations = (AggregationCollection) IobjectTools.Create(reader, ssid);
			reader.Read();
		}

		void HandleAggregationsChanged (object sender, NotifyCollectionChangedEventArgs e) {
			// A Replace is reported as a removal followed by an addition. Null entries and items
			// that are not AggregationBase are filtered out before the host is told.
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add :
					if (e.NewItems != null) {
						OnAggregationsAdded(e.NewItems.OfType<AggregationBase>().Where(i => i != null));
					}
					break;
				case NotifyCollectionChangedAction.Remove :
					if (e.OldItems != null) {
						OnAggregationsRemoved(e.OldItems.OfType<AggregationBase>().Where(i => i != null));
					}
					break;
				case NotifyCollectionChangedAction.Replace :
					if (e.OldItems != null) {
						OnAggregationsRemoved(e.OldItems.OfType<AggregationBase>().Where(i => i != null));
					}
					if (e.NewItems != null) {
						OnAggregationsAdded(e.NewItems.OfType<AggregationBase>().Where(i => i != null));
					}
					break;
				case NotifyCollectionChangedAction.Reset :
					// A Reset is reported only when the event carries OldItems; otherwise the host
					// is told nothing.
					if (e.OldItems != null) {
						OnAggregationsRemoved (e.OldItems.OfType<AggregationBase>().Where(i => i != null));
					}
					break;
				default :
					break;
			}
		}

		protected virtual void OnAggregationsAdded (IEnumerable<AggregationBase> a) {
			if (a == null) { return; }
			Host.Host.HandleDataPanelItemAggregationsAdded(this, a);
		}

		protected virtual void OnAggregationsRemoved (IEnumerable<AggregationBase> a) {
			if (a == null) { return; }
			Host.Host.HandleDataPanelItemAggregationsRemoved(this, a);
		}

		public SetItem(DataPanel host) : base(host, "D") {
		}

		public SetItem(DataPanel host, Set set) : base(host, (IAssignable) set) {
		}

		List<IMember> _expandedMembers;
		List<IMember> _drilledMembers;

		/// <summary>
		/// Gets the slicer the children tiles are based on.
		/// </summary>
		/// <value>The drilled slicer.</value>
		public ISlicer DrilledSlicer {
			// Returns null when the item is neither drilled nor expanded. Expand is checked before
			// drill. An empty member list falls back to the slicer of the whole set.
			get {
				ISlicer s = null;
				if (!IsDrilled && !IsExpanded) {
					return null;
				}

				if (IsExpanded) {
					if (_expandedMembers.Count > 0) {
						s = MemberSlicer.CreateFromList(_expandedMembers.Cast<IMemberExpression>());
					}
					else {
						s = Set.Slicer;
					}
				}
				else if (IsDrilled) {
					if (_drilledMembers.Count > 0) {
						s = MemberSlicer.CreateFromList(_drilledMembers.Cast<IMemberExpression>());
					}
					else {
						s = Set.Slicer;
					}
				}


				return s;
			}
		}

		/// <summary>
		/// Gets the set.
		/// </summary>
		/// <value>The set.</value>
		public Set Set {
			get { 
				return Assignable as Set;
			}
		}

		/// <summary>
		/// Gets the is drilled property.
		/// </summary>
		/// <value>The is drilled.</value>
		public bool IsDrilled {
			// The state depends only on whether the list exists; an item drilled with no members
			// still counts as drilled.
			get {  return _drilledMembers != null;  }
		}

		/// <summary>
		/// Gets the is expanded property.
		/// </summary>
		/// <value>The is expanded.</value>
		public bool IsExpanded {
			get {  return _expandedMembers != null; }
		}

		/// <summary>
		/// Gets a value indicating wether this instance is a filter item (independant dimension).
		/// </summary>
		/// <value><c>true</c> if this instance is filter; otherwise, <c>false</c>.</value>
		public bool IsFilter {
			// A filter is a set that is neither a dimension nor a group; with no set, every one of
			// these flags is false.
			get {  return Set != null && !Set.IsDimension && !Set.IsGroup; }
		}

		/// <summary>
		/// Gets a value indicating wether this instance is part of the measures.
		/// </summary>
		/// <value><c>true</c> if this instance is measures; otherwise, <c>false</c>.</value>
		public bool IsMeasures {
			get {  return Set != null && Set.Dimensionality.DimensionType == DimensionTypes.Measure; } 
		}

		/// <summary>
		/// Gets a value indicating wether the underlying dimensionality is a time dimension.
		/// </summary>
		/// <value><c>true</c> if this instance is date time; otherwise, <c>false</c>.</value>
		public bool IsDateTime {
			get { return Set != null && DimensionSettings.IsTimeDimension(Set.Dimensionality); }
		}

		/// <summary>
		/// Gets a value indicating wether the underlying dimensionality is a text dimension.
		/// </summary>
		/// <value><c>true</c> if this instance is text; otherwise, <c>false</c>.</value>
		public bool IsText {
			get { return Set != null && DimensionSettings.IsTextDimension(Set.Dimensionality); }
		}

		/// <summary>
		/// Gets a value indicating wether the underyling dimensionality is a numeric dimension.
		/// </summary>
		/// <value><c>true</c> if this instance is numeric; otherwise, <c>false</c>.</value>
		public bool IsNumeric {
			get { return Set != null && DimensionSettings.IsNumericDimension(Set.Dimensionality); }
		}

		/// <summary>
		/// Gets a value indicating wether this set represents a dimensionly one
		/// </summary>
		/// <value><c>true</c> if this instance is dimension; otherwise, <c>false</c>.</value>
		public bool IsDimension {
			get { return Set != null && Set.IsDimension; }
		}

		/// <summary>
		/// Gets a value indicating wether this instance represents a group by dimension.
		/// </summary>
		/// <value><c>true</c> if this instance is group; otherwise, <c>false</c>.</value>
		public bool IsGroup {
			get { return Set != null && Set.IsGroup; }
		}

		/// <summary>
		/// Drills up in the drill.
		/// </summary>
		public void DrillUp (bool refresh, bool clearChildren) {
			// Does nothing unless drilled, so calling it twice is harmless.
			if (!IsDrilled) {
				return;
			}

			_drilledMembers = null;
			// The children are copied before any clearing, so the host is still told which items
			// went away even when clearChildren empties the collection.
			DataPanelItem[] children = Children.ToArray();

			if (clearChildren) {
				ChildrenCollection.Clear();
			}
			Host.Host.HandleDataPanelItemsRemoved(0, children);

			if (refresh) {
				Host.Host.Refresh ();
			}
		}

		public void Collapse (bool refresh, bool clearChildren) {
			if (!IsExpanded) {
				return;
			}

			_expandedMembers = null;
			DataPanelItem[] children = Children.ToArray();

			if (clearChildren) {
				ChildrenCollection.Clear();
			}
			Host.Host.HandleDataPanelItemsRemoved(0, children);

			if (refresh) {
				Host.Host.Refresh ();
			}
		}

		/// <summary>
		/// Expands the specified members.
		/// </summary>
		/// <param name="members">Members.</param>
		/// <param name="append">If set to <c>true</c> append.</param>
		public void Expand (IEnumerable<IMember> members, bool append, bool refresh) {
			// With no set the call is silently ignored. A null member list counts as empty, which
			// expands to the whole set.
			if (Set == null) {
				return;
			}

			if (members == null) {
				members = new List<IMember>(0);
			}

			// Drilling and expanding exclude each other; collapse or drill up first.
			if (IsDrilled) {
				throw new InvalidOperationException ("cannot perform expand when item already drilled down.");
			}
			else if (IsLeaf) {
				throw new InvalidOperationException ("cannot perform drill down when item is leaf item.");
			}

			// Every member must be an IMemberExpression, or the cast throws, and it must belong to
			// this set's dimensionality.
			if (members.FirstOrDefault (m => ((IMemberExpression) m).ParentDimension != Set.Dimensionality) != null) {
				throw new InvalidOperationException ("cannot perform drill down for different dimensionality than already defined.");
			}

			// Without append, earlier members are discarded; with append, the new ones are added
			// after them, and duplicates are kept.
			if (_expandedMembers == null || !append) {
				_expandedMembers = new List<IMember>();
			}
			_expandedMembers.AddRange (members);
			Host.Host.HandleDataPanelItemsAdded(0, Children);

			if (refresh) {
				Host.Host.Refresh();
			}
		}

		public void DrillDown (IEnumerable<IMember> members, bool append, bool refresh) {
			if (Set == null) {
				return;
			}

			if (members == null) {
				members = new List<IMember>(0);
			}

			// Unlike Expand, this checks for a leaf before checking the other mode.
			if (IsLeaf) {
				throw new InvalidOperationException ("cannot perform drill down when item is leaf item");
			}
			else if (IsExpanded) {
				throw new InvalidOperationException ("cannot perform drill down when item already expanded");
			}

			if (members.FirstOrDefault (m => ((IMemberExpression) m).ParentDimension != Set.Dimensionality) != null) {
				throw new InvalidOperationException ("cannot perform drill down for different dimensionality than already defined.");
			}

			if (_drilledMembers == null || !append) {
				_drilledMembers = new List<IMember>();
			}
			_drilledMembers.AddRange (members);
			Host.Host.HandleDataPanelItemsAdded (0, Children);

			if (refresh) {
				Host.Host.Refresh();
			}
		}

		/// <summary>
		/// Drills down the specified members.
		/// </summary>
		/// <param name="children">Children.</param>
		/// <param name="append">If set to <c>true</c> append.</param>
		public IEnumerable<SetItem> DrillDown (IEnumerable<IMember> members, IEnumerable<Set> children, bool clearChildren, bool append, bool refresh) { 
			if (Set == null) {
				return null;
			}

			if (members == null) {
				members = new List<IMember>(0);
			}

			// Unlike the overload without children, this one does not check leaf state, the other
			// mode or dimensionality.
			if (_drilledMembers == null || !append) {
				_drilledMembers = new List<IMember>();
			}
			_drilledMembers.AddRange (members);
			if (clearChildren) {
				ChildrenCollection.Clear();
			}

			// The offset is taken after any clearing, so the host is told where the new items
			// start. For example, with 3 existing children kept, the new ones are reported from
			// index 3.
			int offset = ChildrenCollection.Count;
			List<SetItem> r = new List<SetItem>();
			if (children != null) {
				SetItem di;
				foreach (Set set in children) {
					di = (SetItem) Host.CreateItem (set);
					r.Add(di);
					InsertChildCore (ChildrenCollection.Count, di);
				}
			}
			Host.Host.HandleDataPanelItemsAdded(offset, r.Cast<DataPanelItem>());

			if (refresh) {
				Host.Host.Refresh();
			}

			return r;
		}

		public void ExpandThrough (IEnumerable<IMember> members, bool refresh) {
			// Switches to expanded and drops any drill without the checks or host item
			// notifications done by Expand; the member list is copied.
			if (members == null) {
				members = new List<IMember>(0);
			}

			_drilledMembers = null;
			_expandedMembers = new List<IMember>(members);

			if (refresh) {
				Host.Host.Refresh();
			}
		}

		/// <summary>
		/// The drilled counterpart of ExpandThrough: this clears expansion and leaves children
		/// untouched.
		/// </summary>
		public void DrillThrough (IEnumerable<IMember> members, bool refresh) {
			if (members == null) {
				members = new List<IMember>(0);
			}

			_drilledMembers = new List<IMember>(members);
			_expandedMembers = null;

			if (refresh) {
				Host.Host.Refresh();
			}
		}

		/// <summary>
		/// Expands the specified members.
		/// </summary>
		/// <param name="members">Members.</param>
		/// <param name="children">Children - leave null (only for internal use).</param>
		/// <param name="append">If set to <c>true</c> append.</param>
		public IEnumerable<SetItem> Expand (IEnumerable<IMember> members, IEnumerable<Set> children, bool clearChildren, bool append, bool refresh) {
			if (Set == null) {
				return null;
			}

			if (members == null) {
				members = new List<IMember>(0);
			}

			if (IsDrilled) {
				throw new InvalidOperationException ("cannot perform expand when item already drilled down.");
			}

			if (members.FirstOrDefault (m => ((IMemberExpression) m).ParentDimension != Set.Dimensionality) != null) {
				throw new InvalidOperationException ("cannot perform drill down for different dimensionality than already defined.");
			}

			if (_expandedMembers == null || !append) {
				_expandedMembers = new List<IMember>();
			}
			_expandedMembers.AddRange (members);
			if (clearChildren) {
				ChildrenCollection.Clear();
			}

			int offset = ChildrenCollection.Count;
			List<SetItem> r = new List<SetItem>();
			if (children != null) {
				SetItem di;
				foreach (Set set in children) {
					di = (SetItem) Host.CreateItem (set);
					r.Add(di);
					InsertChildCore (ChildrenCollection.Count, di);
				}
			}
			Host.Host.HandleDataPanelItemsAdded(offset, r.Cast<DataPanelItem>());

			if (refresh) {
				Host.Host.Refresh();
			}

			return r;
		}

        /// <summary>
        /// Replaces the members in whichever mode is active, keeps the existing children and does
        /// not refresh. When neither mode is active, nothing happens.
        /// </summary>
        internal void ReplaceDrill(IEnumerable<IMember> members)
	    {
	        if (IsDrilled)
	        {
	            DrillDown(members, null, false, false, false);
	        }
	        if (IsExpanded)
	        {
	            Expand(members, null, false, false, false);
	        }
	    }

		public override IDimension Dimensionality {
			get { return Set.Dimensionality; }
		}

		public override string DatasourceId {
			get { return Set.ParentDataSource.Tag; }
		}

		public override string Description {
			get { return string.Empty; }
		}

        public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
        {
			base.Deserialize (reader, attributes, ssid);

			string dsdid = null;
			// Drill and expand state are restored only when a "dsdid" attribute is present;
			// members are then resolved against it.
			if (attributes.TryGetValue ("dsdid", out dsdid)) {

				string v;
				// Reading is done in the same order as Serialize writes: drilled members, expanded
				// members, then aggregations.
				if (attributes.TryGetValue ("isDrilled", out v) && IobjectTools.GetBoolValue (v)) {
					// The list is created even when no members are read back, so the drilled state
					// survives a round trip with an empty list.
					_drilledMembers = new List<IMember>();
					IAssignableEnumerator en = AssignableTools.Read (reader, "DrilledMember", dsdid, ssid, true);
					if (en != null) {
						_drilledMembers.AddRange (en.OfType<IMember>());
					}
				}

				if (attributes.TryGetValue ("isExpanded", out v) && IobjectTools.GetBoolValue (v)) {
					_expandedMembers = new List<IMember>();
					IAssignableEnumerator en = AssignableTools.Read (reader, "ExpandedMember", dsdid, ssid, true);
					if (en != null) {
						_expandedMembers.AddRange (en.OfType<IMember>());
					}
				}
			}

			DeserializeAggregations (reader, ssid);
		}

		public override void GetAttributes(Dictionary<string, string> attributes)
		{
			base.GetAttributes(attributes);

			// These flags are what Deserialize checks to decide whether member blocks follow.
			attributes["isDrilled"] = IobjectTools.GetStringValue(IsDrilled);
			attributes["isExpanded"] = IobjectTools.GetStringValue(IsExpanded);
		}

		public override void Serialize(XmlTextWriter writer, string ssid) {
			base.Serialize(writer, ssid);

			// The order of these writes must match the order of the reads in Deserialize.
			if (IsDrilled) {
				AssignableTools.Write(writer, "DrilledMember", _drilledMembers.Cast<IAssignable>(), ssid, true);
			}
			if (IsExpanded) {
				AssignableTools.Write(writer, "ExpandedMember", _expandedMembers.Cast<IAssignable>(), ssid, true);
			}

			SerializeAggregations (writer, ssid);
		}

		/// <summary>
		/// Enumerates the full hierarchy below this set item.
		/// </summary>
		/// <returns>The hierarchy.</returns>
		public virtual IEnumerable<Set> EnumerateHierarchy () {
			// A leaf returns only its own set.
			if (IsLeaf) {
				return new Set[]{Set};
			}			

			// A drill or expansion with members is turned into a set built from those members;
			// with no members the item's own set is used.
			Set s = Set;
			if (IsDrilled && _drilledMembers != null && _drilledMembers.Count > 0) {
				s = new Set(MemberSlicer.CreateFromList(_drilledMembers.Cast<IMemberExpression>()));
			}
			else if (IsExpanded && _expandedMembers != null && _expandedMembers.Count > 0) {
				s = new Set (MemberSlicer.CreateFromList(_expandedMembers.Cast<IMemberExpression>()));
			}

			// Union drops duplicate sets, and this item's set comes after the sets of its
			// descendants.
			return Children.Cast<SetItem>().SelectMany(c => c.EnumerateHierarchy()).ToArray().Union (new Set[]{s});
		}

		public override DataPanelItem Clone(DataPanel panel)
		{
			SetItem r = (SetItem) base.Clone(panel);

			if (IsDrilled) {
				// The lists are copied so that later appends on the clone do not change the
				// original; the members themselves are shared.
				r._drilledMembers = new List<IMember> (_drilledMembers);
			}
			if (IsExpanded) {
				r._expandedMembers = new List<IMember> (_expandedMembers);
			}

			return r;
		}
	}
}
