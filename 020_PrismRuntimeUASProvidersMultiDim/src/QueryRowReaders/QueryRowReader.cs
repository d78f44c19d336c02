/*
 * Turns each row of an IQueryRowReaderIterator into a flat object array of fields per dimension,
 * restoring query metadata for members the server returns under translated names. MoveNext reads
 * the iterator's member arrays at index i as query.Dimensions[i] and looks up bound metadata in
 * the MetadataBinder. For dimensions that have query sections it also picks a context slicer, then
 * writes the fields into values. GetValues and GetContextSlicers return the same arrays on every
 * call, overwritten by each MoveNext, so callers must copy what they keep.
 */
using System;
using System.Collections;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using QuestionCompositionTranslationConstants = Prism.Runtime.UAS.Providers.TranslationConstants;
using Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders.ADOMD_;

namespace Prism.Runtime.UAS.Providers.MultiDimensional.Mdx2.QueryRowReaders
{
    internal sealed class QueryRowReader : IQueryRowReader
	{
		#region attributes

		private Query query;
		private QuerySection[] currentQuerySection;
		private IQueryRowReaderIterator iterator;
		private MetadataBinder metadataBinder;

		/// <summary>
		/// Maps each query dimension to its query sections, taken from the rows or, when the rows
		/// have none for it, from the columns.
		/// </summary>
		private Hashtable querySectionsByDimension;
		private object[] values;
		private object[] contextMembers;
		private object[] contextSlicers;
		private string[] currentSlicer;

		#endregion

		#region constructors

		public QueryRowReader( Query query, IQueryRowReaderIterator iterator, MetadataBinder metadataBinder)
		{
			this.query = query;
			this.iterator = iterator;
			this.metadataBinder = metadataBinder;

			this.querySectionsByDimension = new Hashtable();

			bool hasMemberValues = false;
			for (int i=0; i<query.Dimensions.Count; i++)
			{
				QuerySectionCollection collection = query.Rows.GetCollectionForDimension(query.Dimensions[i]);
				if (collection.Count == 0)
				{
					collection = query.Columns.GetCollectionForDimension(query.Dimensions[i]);
				}
				querySectionsByDimension.Add(query.Dimensions[i],collection);
				if (!hasMemberValues && query.Dimensions[i].DimensionType == DimensionTypes.Measure)
				{
					hasMemberValues = true;
				}
			}

			if(hasMemberValues)
			{
				// Each dimension gets six fields, plus one final slot for the cell value; a
				// measure dimension adds three more slots, so two dimensions with a measure give 2
				// * 6 + 4 = 16.
				values = new object[query.Dimensions.Count * 6 + 4];
			}
			else
			{
				values = new object[query.Dimensions.Count * 6 + 1];
			}
			
			// These arrays have one slot per query-section dimension, filled in the order such
			// dimensions appear in query.Dimensions.
			this.contextMembers = new object[query.QuerySectionDimensions.Count];
			this.contextSlicers = new object[query.QuerySectionDimensions.Count];
			currentSlicer = new string[query.QuerySectionDimensions.Count];
			currentQuerySection = new QuerySection[query.QuerySectionDimensions.Count];
		}

		#endregion

		#region Private Method for splitting the member caption

		static void ParseMemberCaptionForCalculationsAboveOrBelow(string memberCaption, out int querySectionIndex, out int slicerIndexInQuerySection, out int calculationIndexInSlicer)
		{
			querySectionIndex		 = -1;
			slicerIndexInQuerySection= -1;
			calculationIndexInSlicer = -1;

			// The caption carries three comma-separated integers after a "%%%" marker, so "x%%%1,
			// 0, 2" gives 1, 0 and 2; without the marker IndexOf returns -1 and parsing starts at
			// offset 2.
			int indexOfCalculation = memberCaption.IndexOf("%%%");
			int indexOfEndOfDef = indexOfCalculation + "%%%".Length;

			string indices = memberCaption.Substring(indexOfEndOfDef, memberCaption.Length - indexOfEndOfDef);

			string[] indicesStrings = indices.Split(new char[]{','});

			querySectionIndex		 = Convert.ToInt32(indicesStrings[0].Trim());
			slicerIndexInQuerySection= Convert.ToInt32(indicesStrings[1].Trim());
			calculationIndexInSlicer = Convert.ToInt32(indicesStrings[2].Trim());
		}
		#endregion

		#region IQueryRowReader Members

		public object[] GetValues()
		{
			return values;
		}

		public int FieldCount
		{
			get
			{
				return values.Length;
			}
		}

		public bool HasRows
		{
			get
			{
				return iterator.HasRows;
			}
		}
		public void Close()
		{
			iterator.Close();
		}

		#endregion

		public object[] GetContextMembers()
		{
			return contextMembers;
		}

		public object[] GetContextSlicers()
		{
			return contextSlicers;
		}

		/// <summary>
		/// MoveNext() is the heart of the translation implementation, it takes the member object from the
		/// ADOMDNet iterator and does a lookup for the correct metadata for this member.
		/// </summary>
		/// <returns></returns>
		public bool MoveNext()
		{
			// Each call consumes exactly one iterator row; false means no rows are left.
			if (!iterator.MoveNext())
			{
				return false;
			}

			bool repeat;
			bool valuesMoved = false;
			int lengthOfDummyMemberCaption = QuestionCompositionTranslationConstants.DummyMember.Length;
			do
			{
				repeat = false;
				int index = 0;
				int quertSectionIndex = 0;

				for (int i = 0; i < query.Dimensions.Count; i++)
				{
					
					IDimension currentDimension = query.Dimensions[i];
					string memberName = iterator.MemberNames[i];
					string uniqueMemberName = iterator.MemberUniqueNames[i];
					string memberCaption = iterator.MemberCaptions[i];
					string levelUniqueName = iterator.MemberLevelUniqueNames[i];
					bool hasChildren = iterator.MemberHasChildrens[i];

					object boundMemberOrLevel = null;
					// A binding by caption wins over a binding by level unique name; with neither,
					// the server's values are used as they are.
					if (metadataBinder.HasObjectBoundToMemberCaption(memberCaption))
					{
						boundMemberOrLevel = metadataBinder.GetObjectByMemberCaption(memberCaption);
					} 
					else if (metadataBinder.HasObjectBoundtoLevelUniqueName(levelUniqueName)) 
					{
						boundMemberOrLevel = metadataBinder.GetObjectByLevelUniqueName(levelUniqueName);
					}

					if (boundMemberOrLevel != null)
					{
						if (boundMemberOrLevel is CalculatedMember)
						{
							CalculatedMember calcMem = (CalculatedMember)boundMemberOrLevel;
							uniqueMemberName = calcMem.UniqueName;
							memberName = calcMem.Name;
							memberCaption = calcMem.Caption;
							levelUniqueName = calcMem.ParentLevel.UniqueName;
							hasChildren = calcMem.HasChildren;
						}
						else if (boundMemberOrLevel is AllMember)
						{
							// An all member replaces the unique name, level and children flag but
							// keeps the server's name and caption.
							AllMember allMem = (AllMember)boundMemberOrLevel;
							uniqueMemberName = allMem.UniqueName;
							levelUniqueName = allMem.ParentLevel.UniqueName;
							hasChildren = allMem.HasChildren;
						}
					}
					/*
					 * If we have a dummy member, or a hidden set then we do not put it
					 * to the result
					 */
					if (((memberCaption.Length < lengthOfDummyMemberCaption) || (memberCaption.Substring(0,lengthOfDummyMemberCaption) != QuestionCompositionTranslationConstants.DummyMember)))
					{
						#region Set Context Slicer for dimension
						// we need to know whether we set the slicer for the dimension, because otherwise
						// about the calulations also be put into place, even it doesn't belong to this
						// dimension in the result set


						if (query.QuerySectionDimensions.Contains(currentDimension.UniqueName))
						{
							// Each row starts with no context slicer; the section is the first one
							// for the dimension, and currentSlicer is the UniqueID of its last
							// slicer, which becomes the dimension's first field.
							contextSlicers[quertSectionIndex] = null;
							currentQuerySection[quertSectionIndex] = ((QuerySectionCollection)this.querySectionsByDimension[currentDimension])[0];
							currentSlicer[quertSectionIndex] = currentQuerySection[quertSectionIndex].Slicers[currentQuerySection[quertSectionIndex].Slicers.Count -1].UniqueID;
						}
	
						// this piece does a lookup of the correct context member belonging to the current
						// member of the iteration.
						if (query.QuerySectionDimensions.Contains(currentDimension.UniqueName))
						{
							// Case 1: All Member
							// The Condition catches a special case, in which the member caption is the same as
							// the member unique name - which could be assumed if it is the AllMember
							string allMemberUniqueName = ((Dimension) currentDimension).Name + ".[(All)]";
							// A member is treated as the all member when its caption equals the
							// unique name of the first member of level 0, or its level is named
							// Name + ".[(All)]"; its unique name and level are then set to level 0
							// and its first member.
							if ((memberCaption == currentDimension.Levels[0].Members[0].UniqueName) || (levelUniqueName == allMemberUniqueName))
							{
								uniqueMemberName = currentDimension.Levels[0].Members[0].UniqueName;
								levelUniqueName = currentDimension.Levels[0].UniqueName;

								for (int j2 = 0; j2 < currentQuerySection[quertSectionIndex].Slicers.Count; j2++)
								{
									// The first slicer whose levels include level 0 becomes the
									// context slicer; if none does, the context slicer stays null.
									if (currentQuerySection[quertSectionIndex].Slicers[j2].GetLevels().Contains(currentDimension.Levels[0]))
									{
										contextSlicers[quertSectionIndex] = currentQuerySection[quertSectionIndex].Slicers[j2].UniqueID;
										break;
									}
								}
							}
							else 
							{
								// Case 2: Concrete Member
								for (int j3 =0; j3<currentQuerySection[quertSectionIndex].Slicers.Count; j3++)
								{
									// We skip the calculation slicer here, because it is usually represented by
									// a slicer that has no levels associated.
									LevelReadOnlyCollection levCol = currentQuerySection[quertSectionIndex].Slicers[j3].GetLevels();

									// Matches by level unique name, so the first slicer in the
									// section that lists the member's level wins.
									if (levCol.Contains(levelUniqueName))
									{
										contextSlicers[quertSectionIndex] = currentQuerySection[quertSectionIndex].Slicers[j3].UniqueID;
										break;
									} 
								}
							}
						}
						#endregion

						#region Creating the fields
				
						// The field order per dimension is: slicer id or null, name, unique name,
						// caption, has-children as the long 1 or 0, and level unique name.
						values[index]   = query.QuerySectionDimensions.Contains(currentDimension.UniqueName) ? currentSlicer[quertSectionIndex] : null;
						values[index+1] = memberName;
						values[index+2] = uniqueMemberName;
						values[index+3] = memberCaption;
						if (hasChildren)
						{
							values[index+4] = 1L;
						}
						else
						{
							values[index+4] = 0L;
						}
						values[index+5] = levelUniqueName;
						int addon = 6;
						if (currentDimension.DimensionType == DimensionTypes.Measure)
						{
							// A measure dimension takes nine slots, leaving the three after its
							// six fields unwritten here.
							addon = 9;
						}

						// The field index advances only for members whose caption does not start
						// with the dummy marker, so the next dimension's fields fill a dummy's
						// slots; the length test above keeps Substring from throwing on short
						// captions.
						index = index + addon;

						#endregion
					}

					if (query.QuerySectionDimensions.Contains(currentDimension.UniqueName))
					{
						// This index advances for every query-section dimension, dummy or not,
						// unlike the field index.
						quertSectionIndex++;
					}
				}

				// The cell value always goes in the last slot, however many fields were written
				// before it.
				values[values.Length -1] = iterator.Value;

				if (repeat)
				{ 
					valuesMoved = iterator.MoveNext(); 
				}
			} 
			while (repeat && (valuesMoved!=false));

			if (repeat)
			{
				return false;
			}

			return true;
		}
	}
}
