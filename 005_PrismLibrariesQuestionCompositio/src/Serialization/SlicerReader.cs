/*
 * Rebuilds a slicer from a Slicer element written by SlicerWriter, reading its parts in the order
 * the writer emits them: attributes, Dimensionality, the two calculation collections, an optional
 * members-to-exclude collection, then parameters. The serialization context is shared state. It
 * supplies slicers already read, keyed by data source name and UniqueId. For the span of the read,
 * the reader turns metadata sharing on and cloning off, then restores both before it returns.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.UalClient;


using Prism.Runtime.Common.Serialization;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	/// <summary>
	///   Serialization engine for <see cref="Slicer">slicers</see>.
	/// </summary>
	public class SlicerReader : ParameterizedReader
	{
		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string uniqueID = startElementAttributes[SlicerWriter.ATTR_UNIQUEID];

			// A slicer already in the context is returned as is only when no Dimensionality child
			// follows, which is the form the writer uses for an element holding just a UniqueId.
			// When a Dimensionality child is present, the full read runs even for a known
			// UniqueId.
			if (context != null && context.HandleSlicers && context.ContainsSlicer(dataSourceName, uniqueID))
			{
				if (!xtr.Name.Equals(SlicerWriter.NODE_DIMENSIONALITY))
				{
					return context.GetSlicer(dataSourceName, uniqueID);
				}
			}

			string name			= startElementAttributes[SlicerWriter.ATTR_NAME];
			string caption		= startElementAttributes[SlicerWriter.ATTR_CAPTION];
			string description	= startElementAttributes[SlicerWriter.ATTR_DESCRIPTION];


			IDimension dimension = (IDimension)ReadNode(SlicerWriter.NODE_DIMENSIONALITY, context);

			// Need to make dimension available for injection parameter names during serialization.
			ContextDimension = dimension;

			// Retrieve the slicer from the slicer instance pool.
			ISlicer slicer = SlicerNames.GetInstance(name, dimension, uniqueID);

			// Records whether this read turned metadata sharing on, so that only that read turns
			// it off again at the end.
			bool hadToSetContext = false;
			if (context != null)
			{
				if (!context.IsSharingCustomMetadata)
				{
					hadToSetContext = true;
					context.IsSharingCustomMetadata = true;
				}
				context.AddSlicerPlaceholder(dataSourceName, uniqueID);
			}

			// A pooled slicer without a parent data source is attached to the one the session
			// cache holds under dataSourceName; if the cache has none, the slicer stays
			// unattached.
			if (slicer.ParentDataSource == null)
			{
				if (slicer is SlicerBase)
				{
					DataSource dataSource = session.Cache.GetDataSource(dataSourceName);
					if (dataSource != null)
					{
						((SlicerBase)slicer).SetDataSource(dataSource);
					}
				}
			}

			context.AddSlicer(slicer);

			slicer.Caption = caption;
			slicer.Description = description;
			// The attribute is optional, and when it is absent the slicer keeps its current
			// setting. The writer stores True or False, which Convert.ToBoolean reads in any
			// letter case.
			if (startElementAttributes[SlicerWriter.ATTR_USEDIMESIONALCONTEXT] != null)
			{
				slicer.UseDimensionalScope = Convert.ToBoolean(startElementAttributes[SlicerWriter.ATTR_USEDIMESIONALCONTEXT]);
			}

			// Cloning of calculated members and slicers stays off while the nested collections are
			// read, and the old settings come back before the parameters are read.
			bool oldCalculatedMemberSetting = context.CloneCalculatedMembers;
			bool oldCloneSlicerSetting		= context.CloneSlicers;
			context.CloneCalculatedMembers	= false;
			context.CloneSlicers			= false;

			ArrayList calcsAbove = ReadCollection(context);
			for (int index = 0; index < calcsAbove.Count; index++)
			{
				slicer.CalculationsAbove.Add((CalculatedMember) calcsAbove[index]);
			}

			ArrayList calcsBelow = ReadCollection(context);
			for (int index = 0; index < calcsBelow.Count; index++)
			{
				slicer.CalculationsBelow.Add((CalculatedMember) calcsBelow[index]);
			}

			// Members to exclude are read only when the reader stands on that element; otherwise
			// MembersToExclude is left untouched.
			if (xtr.Name == SlicerWriter.NODE_MEMBERSTOEXCLUDE)
			{
				ArrayList membersToExclude = ReadCollection(context);

				MemberCollection mc = new MemberCollection();
				for (int index = 0; index < membersToExclude.Count; index++)
				{
					mc.Add((IMember)membersToExclude[index]);
				}

				slicer.MembersToExclude = mc;
			}

			context.CloneCalculatedMembers = oldCalculatedMemberSetting;
			context.CloneSlicers = oldCloneSlicerSetting;

			ReadParameters(slicer, context);

			if (hadToSetContext)
			{
				context.IsSharingCustomMetadata = false;
			}
			return slicer;					
		}


		/// <summary>
		///   Constructor.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="dataSourceName">The name of the datasource that the slicer belongs to.</param>
		public SlicerReader(UalSession session, string dataSourceName)
		{
			if (session == null)
			{
				throw(new ArgumentNullException("session"));
			}
			if (dataSourceName == null)
			{
				throw(new ArgumentNullException("dataSourceName"));
			}
			this.session = session;
			this.dataSourceName = dataSourceName;
		}

	}
}
