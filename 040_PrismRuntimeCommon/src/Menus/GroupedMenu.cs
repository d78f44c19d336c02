/*
 * Builds a menu out of named groups and enumerates the items of all groups as one flat sequence.
 * Each group is a VirtualGroup whose Items start out with a label header. The groups are held
 * twice: _groups keeps display order and _groupsMap finds a group by name, so every insert, remove
 * and clear updates both. AddToGroup creates a missing group on demand at the end. IsEmpty, Clear
 * and the enumerator look only at the groups.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.Common.Menus
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class GroupedMenu : PrismCustomContextMenuItems
	{
		private List<VirtualGroup> _groups;
		private Dictionary<string, VirtualGroup> _groupsMap;

		public GroupedMenu(string name, string key)
			: base(name, key)
		{
			_groups = new List<VirtualGroup>();
			_groupsMap = new Dictionary<string, VirtualGroup>();
		}

		public GroupedMenu(string name, string key, EventHandler callback)
			: base(name, key, callback)
		{
			_groups = new List<VirtualGroup>();
			_groupsMap = new Dictionary<string, VirtualGroup>();
		}

		public void RemoveGroup(string groupName)
		{
			VirtualGroup group = GetGroup(groupName);

			if (group != null)
			{
				_groups.Remove(group);
				_groupsMap.Remove(groupName);
			}
		}

		public VirtualGroup GetGroup(string groupName)
		{
			VirtualGroup g = null;
			// A missing name leaves g null; a null name throws from the Dictionary lookup.
			_groupsMap.TryGetValue(groupName, out g);
			return g;
		}

		public VirtualGroup InsertGroup(int index, string groupName)
		{
      PrismNullArgumentException.VerifyNotNull(groupName, "groupName");

      if (_groupsMap.ContainsKey(groupName))
          throw KeyAlreadyExistsException.Generate(groupName);
      
      VirtualGroup g = new VirtualGroup(this, groupName);

			// List.Insert throws for an index outside 0..Count before the map is touched, so both
			// collections stay in step.
			_groups.Insert(index, g);
			_groupsMap.Add(g.Name, g);

			return g;
		}

		public VirtualGroup AddGroup(string groupName)
		{
			// Appending is inserting at Count, so a duplicate name throws here too.
			return InsertGroup(_groups.Count, groupName);
		}

		public void InsertGroup(int index, string groupName, ItemsCollection groupItems)
		{
			VirtualGroup g = InsertGroup(index, groupName);
			// The given items go after the group's header label.
			g.Items.Add(groupItems);
		}

		public void AddGroup(string groupName, ItemsCollection groupItems)
		{
			VirtualGroup g = AddGroup(groupName);
			g.Items.Add(groupItems);
		}

		public void AddToGroup(string groupName, ItemsCollection groupItems)
		{
      PrismNullArgumentException.VerifyNotNull(groupName, "groupName");
			
      VirtualGroup g = null;
			// An unknown name creates the group at the end first, so the items are never dropped.
			if (! _groupsMap.TryGetValue(groupName, out g))
				g = AddGroup(groupName);

			g.Items.Add(groupItems);
		}
		public void AddToGroup(string groupName, PrismContextMenuItem[] groupItems)
		{
      PrismNullArgumentException.VerifyNotNull(groupName, "groupName");

			VirtualGroup g = null;
			if (!_groupsMap.TryGetValue(groupName, out g))
				g = AddGroup(groupName);

			g.Items.Add(groupItems);
		}
		public void AddToGroup(string groupName, PrismContextMenuItem item)
		{
      PrismNullArgumentException.VerifyNotNull(groupName, "groupName");

			VirtualGroup g = null;
			if (!_groupsMap.TryGetValue(groupName, out g))
				g = AddGroup(groupName);

			g.Items.Add(item);
		}

		public override bool IsEmpty
		{
			// A group counts even when it holds only its header label.
			get { return _groups.Count == 0; }
		}

		public override void Clear()
		{
			_groupsMap.Clear();
			_groups.Clear();
		}

		public override IEnumerator GetEnumerator()
		{
			return new GroupMenuEnumerator(this);
		}

		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		public class GroupMenuEnumerator : IEnumerator
		{
			/// <summary>
			/// Position as a group index plus an item index within that group; Reset puts it at
			/// group 0, item -1, before the first element.
			/// </summary>
			private int _currGroupIndex;
			private int _currItemIndex;
			private GroupedMenu _menu;

			internal GroupMenuEnumerator(GroupedMenu menu)
			{
				_menu = menu;
				Reset();
			}

			#region IEnumerator Members

			public object Current
			{
				get
				{
					// Also true after MoveNext has returned false, when _currGroupIndex equals the
					// group count.
					if (_currGroupIndex < 0 || _currGroupIndex >= _menu._groups.Count ||
						_currItemIndex < 0 || _currItemIndex >= _menu._groups[_currGroupIndex].Items.Count)
						throw new InvalidOperationException(@"The enumerator is positioned before the first element of the collection or after the last element");
					return _menu._groups[_currGroupIndex].Items[_currItemIndex];
				}
			}

			public bool MoveNext()
			{
				// Advances within the current group; the loop moves on to the next group when the
				// index runs past its end and skips groups with no items. Example: groups with 2
				// and 1 items yield (0,0), (0,1), (1,0), then (1,1) rolls over to (2,0) and
				// MoveNext returns false.
				_currItemIndex++;

				while (true)
				{
					if (_currGroupIndex >= _menu._groups.Count)
						return false;

					if (_currItemIndex >= _menu._groups[_currGroupIndex].Items.Count)
					{
						_currItemIndex = 0;
						++_currGroupIndex;
					}

					if (_currGroupIndex >= _menu._groups.Count)
						return false;

					if (_menu._groups[_currGroupIndex].Items.Count > _currItemIndex)
						break;
				}


				return true;
			}

			public void Reset()
			{
				_currGroupIndex = 0;
				_currItemIndex = -1;
			}

			#endregion
		}
		
	}
}
