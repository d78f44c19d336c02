/*
 * Defines a "Descendants" slicer that selects members of a dimension below an ancestor. It uses an
 * "Ancestor" slicer parameter and a "Levels" parameter that holds either a level or a numeric
 * distance. The static Create methods build a slicer and assign these parameters. The Determine
 * methods resolve data source, dimension and levels from the ancestor first and from a Levels
 * level second. GetValue adds a shortcut for the case of a single level with no ancestor and no
 * scope: it fills a MemberSlicer and the level's member list straight from the data reader, and
 * every other case goes to the base.
 */
using System;
using System.Collections.Specialized;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Sorting;

namespace Prism.Libraries.QuestionComposition.Data.Slicers.Selection
{
	public sealed class DescendantsSlicer : SlicerBase
	{
		//API
		public static DescendantsSlicer Create(ILevel level)
		{
			if (level == null) { throw new ArgumentNullException("level"); }

			DescendantsSlicer retSlicer = new DescendantsSlicer();
			// The caption comes from the level's dimension; the member-based overload does not set
			// a caption.
			retSlicer.Caption = level.ParentDimension.Caption;
			retSlicer.Parameters["Levels"].Assign(level);
			return retSlicer;
		}

		public static DescendantsSlicer Create(IMember member, ILevel level)
		{
			if (member == null) { throw new ArgumentNullException("member"); }
			if (level == null) { throw new ArgumentNullException("level"); }

			DescendantsSlicer retSlicer = new DescendantsSlicer();
			// The member is wrapped in a MemberSlicer because the Ancestor parameter only accepts
			// slicers.
			retSlicer.Parameters["Ancestor"].Assign(MemberSlicer.CreateFromMember(member));
			retSlicer.Parameters["Levels"].Assign(level);
			return retSlicer;
		}

		public DescendantsSlicer()
		{
		}

		internal DescendantsSlicer(string uniqueId)
		{
			uniqueID = uniqueId;
		}

		internal DescendantsSlicer(UalSession session, IDimension dimension, string uniqueId)
			: this()
		{
			uniqueID = uniqueId;
			SetDimensionality(dimension);
		}

		#region Abstract methods Implementation
		protected override ParameterDictionary InitializeParameters()
		{
			ParameterDictionary retList = new ParameterDictionary
				{
					new Parameter(this, "Ancestor", ParameterValueTypes.Slicer),
					new Parameter(this, "Levels", ParameterValueTypes.Level | ParameterValueTypes.Number)
				};

			return retList;
		}

		protected override StringCollection GetParametersThatDefineDimensionality()
		{
			return new StringCollection { "Ancestor", "Levels" };
		}

		protected override StringCollection GetParametersThatDefineLevels()
		{
			return new StringCollection { "Ancestor", "Levels" };
		}

		protected override StringCollection GetParametersThatDefineScope()
		{
			return new StringCollection();
		}

		protected override DataSource DetermineSlicerDataSource()
		{
			if (Parameters["Ancestor"].IsAssigned)
			{
				return (Parameters["Ancestor"].Value.AsIAssignable as ISlicer).Dimensionality.ParentDataSource;
			}

			// Without an ancestor, only a Levels value that is a level can supply a data source. A
			// numeric distance cannot, so null is returned.
			if (Parameters["Levels"].IsAssigned && Parameters["Levels"].Value.AsIAssignable is ILevel)
			{
				return (Parameters["Levels"].Value.AsIAssignable as ILevel).ParentDimension.ParentDataSource;
			}

			return null;
		}

		protected override IDimension DetermineSlicerDimensionality()
		{
			if (Parameters["Ancestor"].IsAssigned)
			{
				return (Parameters["Ancestor"].Value.AsIAssignable as ISlicer).Dimensionality;
			}

			if (Parameters["Levels"].IsAssigned && Parameters["Levels"].Value.AsIAssignable is ILevel)
			{
				return (Parameters["Levels"].Value.AsIAssignable as ILevel).ParentDimension;
			}

			return null;
		}

		protected override LevelDictionary DetermineSlicerLevels()
		{
			LevelDictionary retList = new LevelDictionary();

			if ((Parameters["Levels"].Value.AsIAssignable as ILevel) != null)
			{
				retList.Add(Parameters["Levels"].Value.AsIAssignable as ILevel);
			}
			else
			{
				// A numeric Levels value is treated as a distance below each of the ancestor's
				// levels.
				StaticNumber levelsDistance = Parameters["Levels"].Value.AsIAssignable as StaticNumber;
				LevelReadOnlyCollection ancestorLevels = (Parameters["Ancestor"].Value.AsIAssignable as ISlicer).GetLevels();

				//Add the levels distance to each level in the levels list
				for (int a = 0; a < ancestorLevels.Count; a++)
				{
					// Targets past the deepest level are skipped. With 4 levels and a distance of
					// 2, an ancestor at ordinal 1 gives ordinal 3, which is added, while an
					// ancestor at ordinal 2 gives 4 and adds nothing.
					if (ancestorLevels[a].Ordinal + (int)levelsDistance < Dimensionality.Levels.Count)
					{
						retList.Add(Dimensionality.Levels[Convert.ToInt32(ancestorLevels[a].Ordinal + (int)levelsDistance)]);
					}
				}
			}

			return retList;
		}
		#endregion

		public override object GetValue(UalDataReader dataReader)
		{
			// The check uses the concrete Level type, so an ILevel of another type takes the base
			// path instead.
			if (Scope.Count == 0 && (Parameters["Ancestor"].IsAssigned == false) && Parameters["Levels"].IsAssigned && Parameters["Levels"].Value.AsIAssignable is Level)
			{
				Level level = Parameters["Levels"].Value.AsIAssignable as Level;
				MemberReadOnlyCollection retCollection = new MemberReadOnlyCollection();
				MemberSlicer retMemberSlicer = new MemberSlicer();

				while (dataReader.Read())
				{
					// Only the first foreground member of each row is used, and rows repeating a
					// unique name already collected are skipped.
					IMember current = dataReader.ForegroundMembers[0];
					if (!retCollection.Contains(current.UniqueName))
					{
						retCollection.Add(current);
						retMemberSlicer.Parameters["Members Of The Same Dimension"].Value.Append(current);
					}
				}

				// Sorting happens after the members were appended to the MemberSlicer. Only the
				// list stored on the level is put in time order; the slicer keeps the reader's
				// order.
				if (Dimensionality is ITimeDimension && (Dimensionality as ITimeDimension).HasDateTimeMembers)
				{
					ISorter sorter = new FastQuickSorter(new TimeMemberComparer(), new TimeMemberSwapper());

					sorter.Sort(retCollection);
				}

				// Replaces the level's member list with the members just read.
				level.Members = retCollection;
				return retMemberSlicer;
			}
			else
			{
				return base.GetValue(dataReader);
			}
		}

		#region Properties
		public override Parameter InputParameter
		{
			get { return Parameters["Ancestor"]; }
		}

		public override string Name
		{
			get { return "Descendants"; }
		}
		#endregion
	}
}
