/*
 * Groups a chain of slicers that share one dimension range into one composite range, sized as if
 * all their levels sat side by side. The constructor builds a top range, optional in-between
 * ranges, and a bottom range for the newly added slicer. ExpandSlicer, ReplaceSlicer and
 * RemoveSlicer reshape that chain, and then re-derive Width or Height from CountAllLevels. The two
 * AddNewMember overloads share currentMemberRange to link each new member under the latest member
 * of the slicer above it, so parent members must be added before their children. The calculation
 * methods attach footer calculations under the members of the preceding range.
 */
namespace LanveRel.GridServices
{
	public class CustomSlicerRange :
		SlicerRange
	{
		/// <summary>
		/// Holds the deepest slicer of the chain; Key and the inherited slicer and key fields
		/// follow this range whenever it changes.
		/// </summary>
		protected SlicerRange bottomSlicerRange;
		/// <summary>
		/// Latest member added per slicer, keyed by slicer UniqueID in one AddNewMember overload
		/// and by 0 (top) or 1 (bottom) in the other, so a later member always replaces the earlier
		/// entry for the same key.
		/// </summary>
		protected System.Collections.Hashtable currentMemberRange = new System.Collections.Hashtable();
		/// <summary>
		/// Ranges above the bottom in chain order; a range's index here decides which range is
		/// treated as its parent when linking members and calculations.
		/// </summary>
		protected SlicerRangeCollection availableSlicerRanges;
		protected SlicerRange topSlicerRange;
		public CustomSlicerRange(Prism.Libraries.QuestionComposition.Data.QuerySection querySection, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer newSlicer, DimensionRange dimensionRange, Report report, LayoutDirection direction): base(newSlicer, dimensionRange)
		{
			this.direction = direction;
			// Some initialation
			this.availableSlicerRanges = new SlicerRangeCollection();

			// Create the bottom slicer range, the one that is intended to hold the new slicer.
			this.bottomSlicerRange = new SlicerRange(newSlicer, dimensionRange);
			this.bottomSlicerRange.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
			this.bottomSlicerRange.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
			this.bottomSlicerRange.Direction = direction;
			this.bottomSlicerRange.ParentSlicerRange = this;
			// Levels run across the layout direction: a vertical layout spends one column per
			// level, a horizontal one spends one row.
			if (direction == LayoutDirection.vertical)
			{
				this.bottomSlicerRange.Width = (int)newSlicer.GetLevels().Count;
			}
			else
			{
				this.bottomSlicerRange.Height = (int)newSlicer.GetLevels().Count;
			}

			// Create the top slicer range, the one that is intended to hold the query section slicer.
			SlicerRange temp = report.Matrix.SlicerRanges[querySection.Slicers[0].UniqueID];
			// Reuses the matrix's existing range for the first query-section slicer when one is
			// registered under its UniqueID, and builds a new styled one only when none exists.
			if (temp == null)
			{
				this.topSlicerRange = new SlicerRange(querySection.Slicers[0], this.dimensionRange);
				this.topSlicerRange.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
				this.topSlicerRange.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
				this.topSlicerRange.Direction = direction;
			}
			else
			{
				temp.Dispose();
				this.topSlicerRange = temp;
			}

			this.topSlicerRange.ParentSlicerRange = this;
			if (direction == LayoutDirection.vertical)
			{
				this.topSlicerRange.Width = (int)querySection.Slicers[0].GetLevels().Count;
			}
			else
			{
				this.topSlicerRange.Height = (int)querySection.Slicers[0].GetLevels().Count;
			}
			// With two or more query section slicers the top range itself is the first entry in the
			// available list, so it counts toward the levels.
			if (querySection.Slicers.Count > 1)
			{
				this.availableSlicerRanges.Add(this.topSlicerRange);
			}

			// The levels of the slicer set by the base constructor are requested here and the
			// result is not kept.
			slicer.GetLevels();

			// Now create the in-between slicer ranges.
			for (int i = 1; i < querySection.Slicers.Count - 1; i++)
			{
				SlicerRange newSRange = new SlicerRange(querySection.Slicers[i], this.dimensionRange);
				newSRange.DefaultStyle = report.Styles["SLICERRANGE_DEFAULT_STYLE"];
				newSRange.HighlightStyle = report.Styles["SLICERRANGE_HIGHLIGHT_STYLE"];
				newSRange.Direction = direction;
				newSRange.ParentSlicerRange = this;
				if (direction == LayoutDirection.vertical)
				{
					newSRange.Width = (int)querySection.Slicers[i].GetLevels().Count;
				}
				else
				{
					newSRange.Height = (int)querySection.Slicers[i].GetLevels().Count;
				}
				availableSlicerRanges.Add(newSRange);
			}

			// Intialize the size of this custom slicer range.
			if (direction == LayoutDirection.vertical)
			{
				// Example: top with 2 levels, a middle range with 1 level and a new slicer with 2
				// levels give 2 + 1 + 2 = 5 columns in a vertical layout.
				this.Width = this.CountAllLevels;
			}
			else
			{
				this.Height = this.CountAllLevels;
			}
		}

		/// <summary>
		/// Adds the level counts of every available range plus the bottom range; the top is counted
		/// only when it sits in the available list. With one query-section slicer, only the
		/// bottom's levels are counted.
		/// </summary>
		public int CountAllLevels
		{
			get
			{
				int levelCount = 0;
				for (int i = 0; i < availableSlicerRanges.Count; i++)
				{
					levelCount += (int)availableSlicerRanges[i].Slicer.GetLevels().Count;
				}
				// Making sure that there is in fact at least two slicers (one top one bottom that will be aggregated in the custom slicer range).
				if(topSlicerRange == bottomSlicerRange)
				{
					// Reports a single level when top and bottom are the same object, before the
					// bottom's levels are added.
					return 1;
				}
				return levelCount += (int)bottomSlicerRange.Slicer.GetLevels().Count;
			}
		}
		public override string Key
		{
			get
			{
				return bottomSlicerRange.Key;
			}
			set
			{
				bottomSlicerRange.Key = value;
			}
		}
		public bool IsEmpty
		{
			get
			{
				return topSlicerRange == null;
			}
		}
		public SlicerRangeCollection AvailableSlicerRanges
		{
			get
			{
				return this.availableSlicerRanges;
			}
		}
		public SlicerRange BottomSlicerRange
		{
			get
			{
				return this.bottomSlicerRange;
			}
		}
		public SlicerRange TopSlicerRange
		{
			get
			{
				return this.topSlicerRange;
			}
		}
		/// <summary>
		/// Looks up the existing slicer's range among the available ranges and falls back to the
		/// bottom range. It creates a new range with the same dimension range and direction. Only
		/// when the expanded range is the bottom does the new range become the bottom, with the old
		/// bottom appended as the last available range. Otherwise the new range is returned without
		/// being stored here.
		/// </summary>
		public SlicerRange ExpandSlicer(Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer existingSlicer, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer newSlicer)
		{
			SlicerRange sr = this.availableSlicerRanges[existingSlicer.UniqueID];
			if (sr == null)
			{
				sr = this.bottomSlicerRange;
			}

			SlicerRange newSlicerRange = new SlicerRange(newSlicer, sr.DimensionRange);
			newSlicerRange.Direction = sr.Direction;
			newSlicerRange.ParentSlicerRange = this;
			newSlicer.GetLevels();

			// Keys are compared rather than references, so a range matched only by fallback still
			// counts as the bottom.
			if (sr.Key.Equals(bottomSlicerRange.Key))
			{
				bottomSlicerRange = newSlicerRange;
				this.availableSlicerRanges.Add(sr);
				this.key = newSlicerRange.Key;
				this.slicer = newSlicerRange.Slicer;
			}

			if (sr.Direction == LayoutDirection.vertical)
			{
				this.Width = this.CountAllLevels;
			}
			else
			{
				this.Height = this.CountAllLevels;
			}
			return newSlicerRange;
		}
		/// <summary>
		/// Decides by the ordinal of each slicer's deepest level. Equal ordinals swap the new range
		/// in at the same position. A smaller ordinal makes the new range the bottom and drops
		/// every range after the replaced one. Returns the keys of the ranges it dropped; when the
		/// new ordinal is greater, neither branch runs, the list is still cut to the ranges before
		/// index, and null is returned.
		/// </summary>
		public string[] ReplaceSlicer(Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer existingSlicer, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer newSlicer)
		{
			long nSlicerLevelOrdinal = newSlicer.GetLevels()[(long)(newSlicer.GetLevels().Count - 1)].Ordinal;
			long existingSlicerLevelOrdinal = existingSlicer.GetLevels()[(long)(existingSlicer.GetLevels().Count - 1)].Ordinal;

			string[] slicerRangesToDispose = null;

			// Throws if the existing slicer belongs to neither the bottom nor the available
			// ranges, because the result is dereferenced directly below.
			SlicerRange existingSlicerRange = this.FindSlicerRangeByKey(existingSlicer.UniqueID);
			SlicerRangeCollection slicerRangesTemp = new SlicerRangeCollection();
			SlicerRange newSlicerRange = new SlicerRange(newSlicer, existingSlicerRange.DimensionRange);
			newSlicerRange.ParentSlicerRange = this;
			newSlicerRange.Direction = this.direction;
			if (existingSlicerRange.Equals(bottomSlicerRange))
			{
				this.key = newSlicerRange.Key;
				this.slicer = newSlicerRange.Slicer;
				slicerRangesToDispose = new string[1] { bottomSlicerRange.Key };
				bottomSlicerRange.Dispose();
				bottomSlicerRange = newSlicerRange;
			}
			else
			{
				int index = availableSlicerRanges.IndexOf(existingSlicerRange);
				// Copies the ranges that precede the replaced one; every branch below builds the
				// new list from this prefix.
				for (int i = 0; i < index; i++)
				{
					slicerRangesTemp.Add(availableSlicerRanges[i]);
				}
				if (nSlicerLevelOrdinal == existingSlicerLevelOrdinal)
				{
					if (existingSlicerRange.Equals(topSlicerRange))
					{
						topSlicerRange = newSlicerRange;
					}
					slicerRangesTemp.Add(newSlicerRange);

					// Add back all remaining availableslicerranges
					for (int i = index + 1; i < availableSlicerRanges.Count; i++)
					{
						slicerRangesTemp.Add(availableSlicerRanges[i]);
					}
					slicerRangesToDispose = new string[1] { existingSlicerRange.Key };
					existingSlicerRange.Dispose();
				}
				else if (nSlicerLevelOrdinal < existingSlicerLevelOrdinal)
				{
					this.key = newSlicerRange.Key;
					this.slicer = newSlicerRange.Slicer;
					if (existingSlicerRange.Equals(this.topSlicerRange))
					{
						topSlicerRange = null;
					}

					// Sized for the ranges after index plus the old bottom.
					slicerRangesToDispose = new string[availableSlicerRanges.Count - index];
					int j = 0;
					for (int i = index + 1; i < availableSlicerRanges.Count; i++)
					{
						slicerRangesToDispose[j++] = availableSlicerRanges[i].Key;
						availableSlicerRanges[i].Dispose();
					}
					bottomSlicerRange.Dispose();
					slicerRangesToDispose[j] = bottomSlicerRange.Key;
					bottomSlicerRange = newSlicerRange;
				}
				availableSlicerRanges = slicerRangesTemp;
			}

			if (existingSlicerRange.Direction == LayoutDirection.vertical)
			{
				this.Width = this.CountAllLevels;
			}
			else
			{
				this.Height = this.CountAllLevels;
			}
			return slicerRangesToDispose;
		}
		/// <summary>
		/// Removes a slicer and everything below it in the chain, returning the keys of the ranges
		/// that were dropped. Removing the top empties the whole chain and leaves IsEmpty true.
		/// Removing the bottom promotes the last available range. Removing a middle range promotes
		/// the range just above it.
		/// </summary>
		public string[] RemoveSlicer(Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer existingSlicer)
		{
			string[] slicerRangesToDispose;
			int index = 0;
			SlicerRange existingSlicerRange = null;
			if (existingSlicer.UniqueID.Equals(bottomSlicerRange.Key))
			{
				existingSlicerRange = bottomSlicerRange;
				// Treats the bottom as sitting one past the last available range, matching its
				// place in the chain.
				index = availableSlicerRanges.Count;
			}
			else
			{
				existingSlicerRange = availableSlicerRanges[existingSlicer.UniqueID];
				index = availableSlicerRanges.IndexOf(availableSlicerRanges[existingSlicerRange.Key]);
			}
			if (existingSlicerRange.Equals(this.topSlicerRange))
			{
                                // The top case returns every available key followed by the
                                // bottom's key, and then nulls both ends.
                                slicerRangesToDispose = new string[availableSlicerRanges.Count + 1];
                                for (int i = 0; i < availableSlicerRanges.Count; i++) slicerRangesToDispose[i] = availableSlicerRanges[i].Key;
				slicerRangesToDispose[availableSlicerRanges.Count] = bottomSlicerRange.Key;
				availableSlicerRanges.Clear();
				topSlicerRange = null;
				bottomSlicerRange = null;
				if (existingSlicerRange.Direction == LayoutDirection.vertical)
				{
					this.Width = this.CountAllLevels;
				}
				else
				{
					this.Height = this.CountAllLevels;
				}
				return slicerRangesToDispose;
			}
			else if (existingSlicerRange.Equals(this.bottomSlicerRange))
			{
				bottomSlicerRange.Dispose();

				// Requires at least one available range, because its last entry is promoted to
				// bottom and removed from the list.
				bottomSlicerRange = availableSlicerRanges[availableSlicerRanges.Count - 1];
				bottomSlicerRange.ClearCells(true);
				this.slicer = bottomSlicerRange.Slicer;
				this.key = bottomSlicerRange.Key;

				slicerRangesToDispose = new string[1] { existingSlicerRange.Key };
				availableSlicerRanges.Remove(bottomSlicerRange);

				existingSlicerRange.ClearCells(true);
				existingSlicerRange.Dispose();

			}
			else
			{
				// Example: available [T, A, B], bottom C, removing A at index 1 gives 3 - 1 + 1 =
				// 3 slots: A and B from the loop, and C's slicer ID in the last slot. T becomes
				// the new bottom.
				slicerRangesToDispose = new string[availableSlicerRanges.Count - index + 1];
				slicerRangesToDispose[slicerRangesToDispose.Length - 1] = bottomSlicerRange.Slicer.UniqueID;

				bottomSlicerRange.Dispose();
				bottomSlicerRange = availableSlicerRanges[index - 1];

				this.slicer = bottomSlicerRange.Slicer;
				this.key = bottomSlicerRange.Key;
				Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection slicersToRemove = new Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection();
				int currentIndex = 0;
				// Collects the slicers first, so the removals below do not shift the positions
				// being read.
				for (int i = index; i < availableSlicerRanges.Count; i++)
				{
					slicersToRemove.Add(availableSlicerRanges[i].Slicer);
					slicerRangesToDispose[currentIndex++] = availableSlicerRanges[i].Key;
				}
				for (int i = 0; i < slicersToRemove.Count; i++)
				{
					availableSlicerRanges[slicersToRemove[i].UniqueID].ClearCells(true);
					availableSlicerRanges[slicersToRemove[i].UniqueID].Dispose();
					availableSlicerRanges.Remove(slicersToRemove[i].UniqueID);
				}
				availableSlicerRanges.Remove(bottomSlicerRange);
			}
			if (existingSlicerRange.Direction == LayoutDirection.vertical)
			{
				this.Width = this.CountAllLevels;
			}
			else
			{
				this.Height = this.CountAllLevels;
			}
			return slicerRangesToDispose;
		}
		/// <summary>
		/// Checks the bottom first and otherwise returns the collection lookup, which this class
		/// elsewhere treats as possibly null.
		/// </summary>
		public SlicerRange FindSlicerRangeByKey(string key)
		{
			if (bottomSlicerRange.Key != key)
			{
				return this.availableSlicerRanges[key];
			}
			return bottomSlicerRange;
		}
		/// <summary>
		/// Finds a member by its unique name within the range of the given slicer, checking the
		/// bottom before the available ranges. Returns null when the slicer belongs to neither.
		/// </summary>
		public MemberRange RetrieveMember(Prism.Libraries.QuestionComposition.Data.IMember member, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer)
		{
			if (slicer.UniqueID == bottomSlicerRange.Key)
			{
				return this.bottomSlicerRange.Children[member.UniqueName] as MemberRange;
			}
			SlicerRange Range = this.availableSlicerRanges[slicer.UniqueID];
			if (Range != null)
			{
				return Range.Children[member.UniqueName] as MemberRange;
			}
			return null;
		}
		/// <summary>
		/// Same lookup as RetrieveMember, reported as a yes or no.
		/// </summary>
		public bool CheckForMember(Prism.Libraries.QuestionComposition.Data.IMember member, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer)
		{
			if (slicer.UniqueID == bottomSlicerRange.Key)
			{
				return this.bottomSlicerRange.Children[member.UniqueName] != null;
			}
			SlicerRange Range = this.availableSlicerRanges[slicer.UniqueID];
			if (Range != null)
			{
				return Range.Children[member.UniqueName] != null;
			}

			return false;
		}
		/// <summary>
		/// Clears this range first and then each sub-range; the bottom is checked for null because
		/// RemoveSlicer can null it.
		/// </summary>
		public override void ClearCells(bool recursive)
		{
			base.ClearCells(recursive);
			for (int i = 0; i < availableSlicerRanges.Count; i++)
			{
				availableSlicerRanges[i].ClearCells(recursive);
			}
			if (bottomSlicerRange != null)
			{
				bottomSlicerRange.ClearCells(recursive);
			}
		}
		public override void Dispose()
		{
			base.Dispose();
			for (int i = 0; i < availableSlicerRanges.Count; i++)
			{
				availableSlicerRanges[i].Dispose();
			}
			if (bottomSlicerRange != null)
			{
				bottomSlicerRange.Dispose();
			}
			if (topSlicerRange != null)
			{
				topSlicerRange.Dispose();
			}
		}
		/// <summary>
		/// Appends the calculation after the range's existing footer calculations, then makes it a
		/// child of every member of the preceding range in the chain. Example: available [A, B],
		/// bottom C: a calculation on C gets index1 = 2 and is linked under B's members. A range at
		/// position 0 is only given the footer.
		/// </summary>
		public CalculationRange AddNewCalculation(string formula, int index, SlicerRange sRange)
		{
			CalculationRange calcRange;
			calcRange = sRange.AddNewCalculation(formula, sRange.FooterCalculations.Count);
			int index1;
			if (sRange.Key.Equals(bottomSlicerRange.Key))
			{
				index1 = this.availableSlicerRanges.Count;
			}
			else
			{
				index1 = this.availableSlicerRanges.IndexOf(sRange);
			}
			if (index1 > 0)
			{
				SlicerRange sr = this.availableSlicerRanges[index1 - 1];
				for (int i = 0; i < sr.Children.Count; i++)
				{
					(sr.Children[i] as MemberRange).Children.Add(calcRange);
				}
			}
			return calcRange;
				
		}
		/// <summary>
		/// Reverses AddNewCalculation: removes the footer from its own range and unlinks it from
		/// the members of the range before it.
		/// </summary>
		public override void RemoveCalculation(CalculationRange calcRange)
		{
			calcRange.SlicerRange.RemoveCalculation(calcRange);
			int index;
			if (calcRange.SlicerRange.Key.Equals(bottomSlicerRange.Key))
			{
				index = this.availableSlicerRanges.Count;
			}
			else
			{
				index = this.availableSlicerRanges.IndexOf(calcRange.SlicerRange);
			}
			// As in AddNewCalculation, a range at position 0 has nothing before it to unlink.
			if (index > 0)
			{
				SlicerRange sr = this.availableSlicerRanges[index - 1];
				for (int i = 0; i < sr.Children.Count; i++)
				{
					(sr.Children[i] as MemberRange).Children.Remove(calcRange);
				}
			}
		}
		/// <summary>
		/// Adds the member to the context slicer's range, or to the bottom when the slicer has no
		/// available range. It records the member as that slicer's latest member. Unless the target
		/// is the top, it links the member under the latest member of the slicer named by the
		/// context slicer's first parameter; that parent entry must already be in
		/// currentMemberRange.
		/// </summary>
		public MemberRange AddNewMember(Prism.Libraries.QuestionComposition.Data.IMember member, LevelRange levelRange, Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer contextSlicer)
		{
			MemberRange newMember = null;
			SlicerRange sr = this.availableSlicerRanges[contextSlicer.UniqueID];
			if (sr == null)
			{
				sr = this.bottomSlicerRange;
			}

			newMember = sr.AddNewMember(member, levelRange);
			if (currentMemberRange.ContainsKey(contextSlicer.UniqueID))
			{
				currentMemberRange.Remove(contextSlicer.UniqueID);
			}
			currentMemberRange.Add(contextSlicer.UniqueID, newMember);
			if (sr != this.topSlicerRange)
			{
				Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer ParentSlicer = (contextSlicer.Parameters[0].Value.AsIAssignable as Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer);
				MemberRange mRange = currentMemberRange[ParentSlicer.UniqueID] as MemberRange;
				mRange.Children.Add(newMember);
			}

			return newMember;	
		}
		/// <summary>
		/// Handles a two-tier chain by level ordinal. Members at ordinal 0 go to the top and become
		/// entry 0. All others go to the bottom, become entry 1, and are nested under entry 0 when
		/// one exists. The target range's width is then set to this range's width.
		/// </summary>
		public MemberRange AddNewMember(Prism.Libraries.QuestionComposition.Data.IMember member, LevelRange levelRange, Prism.Libraries.QuestionComposition.UalClient.UalDataReader reader)
		{
			MemberRange newMember = null;
			MemberRange parentRange = null;
			if (member.ParentLevel.Ordinal == 0)
			{
				newMember = this.topSlicerRange.AddNewMember(member, levelRange);
				if (currentMemberRange.ContainsKey(0))
				{
					currentMemberRange.Remove(0);
				}
				currentMemberRange.Add(0, newMember);
				this.topSlicerRange.Width = this.Width;
			}
			else
			{
				newMember = this.bottomSlicerRange.AddNewMember(member, levelRange);
				// The Hashtable indexer gives null for a missing key, so a bottom member that
				// arrives before any top member is added without a parent.
				if (currentMemberRange[0] != null)
				{
					parentRange = currentMemberRange[0] as MemberRange;
					parentRange.Children.Add(newMember);
				}
				if (currentMemberRange.ContainsKey(1))
				{
					currentMemberRange.Remove(1);
				}
				currentMemberRange.Add(1, newMember);
				this.bottomSlicerRange.Width = this.Width;
			}
			return newMember;
		}
	}
}
