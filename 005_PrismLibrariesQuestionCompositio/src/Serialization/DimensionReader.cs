/*
 * Turns a Dimension element back into a dimension object and registers it with the serialization
 * context and with its parent data source. Child nodes are read in a fixed order (Metadata,
 * levels, DefaultMember, DimensionFields, DimensionTable), each only when the current element has
 * the expected name, so the order must match what the dimension writer produces. A dimension
 * already in the session cache is reused; its child nodes are still consumed to keep the reader
 * positioned, but only a few settings are applied to it. A missing Metadata node marks the
 * dimension as dead and hidden and can give it two generated levels.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata.Serialization;

using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;

namespace Prism.Libraries.QuestionComposition.Serialization
{
	public class DimensionReader : GenericReader
	{
		protected readonly UalSession session;
		protected readonly string dataSourceName;

		/// <summary>
		/// Stored for nested readers and used to look up the data source in the session cache.
		/// </summary>
		public DimensionReader(UalSession session, string dataSourceName)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (dataSourceName == null)
				throw new ArgumentNullException("dataSourceName");

			this.session = session;
			this.dataSourceName = dataSourceName;
		}

		/// <summary>
		/// Overridable factory, so a subclass can return a specialised dimension type while reusing
		/// all the parsing below.
		/// </summary>
		protected virtual Dimension CreateDimensionObject(LevelReadOnlyCollection levels, string uniqueName, MetaDataDimension metadata)
		{
			DataSource dataSource = this.session.Cache.GetDataSource(this.dataSourceName);
			return new Dimension(dataSource, levels, uniqueName, metadata);
		}

		public IDimension CreateDimension(string xml)
        {
            if (xml == null)
                throw new ArgumentNullException("xml");

            // Reads with a null context, so no dimension read earlier can be returned from the
            // context.
            return (IDimension) Read(xml, null);
        }

		#region GenericReader overrides

		protected override object ReadContent(SerializationContext context, NameValueCollection startElementAttributes)
		{
			string uniqueName = startElementAttributes["UniqueName"];
			// A dimension element without a Caption is a reference written after the first
			// occurrence, so the instance already read into this context is returned unchanged.
			if(context != null && context.ContainsDimension(this.dataSourceName, uniqueName)
                && startElementAttributes["Caption"]==null)
				return context.GetDimension(this.dataSourceName, uniqueName);


			string caption        = startElementAttributes["Caption"];
			string baseColumn     = startElementAttributes["BaseColumn"];
            bool visible          = true, isDeadDimension = false, useOlapDefaultMember = false, olapSortAsNumeric = false;
            bool hasSharedDim     = false;

			// Boolean attributes go through bool.Parse, which accepts "True" or "False" in any
			// letter case and throws on other text; missing or empty values keep the defaults
			// above.
			if (startElementAttributes["Visible"] != null && startElementAttributes["Visible"] != string.Empty)
				visible = bool.Parse(startElementAttributes["Visible"]);

			if (startElementAttributes["IsDead"]!=null && startElementAttributes["IsDead"]!=string.Empty)
				isDeadDimension = bool.Parse(startElementAttributes["IsDead"]);

            if(!string.IsNullOrEmpty(startElementAttributes["HasSharedDim"]))
                hasSharedDim = bool.Parse(startElementAttributes["HasSharedDim"]);

			CultureInfo culture = CultureInfo.CurrentCulture;
			// The Culture attribute holds a numeric LCID, e.g. "1033" yields en-US; without it the
			// current culture is used.
			if (!string.IsNullOrEmpty(startElementAttributes["Culture"]))
				culture = new CultureInfo(int.Parse(startElementAttributes["Culture"]));

			if (!string.IsNullOrEmpty(startElementAttributes["OlapDefaultMember"]))
				useOlapDefaultMember = bool.Parse(startElementAttributes["OlapDefaultMember"]);

			if (!string.IsNullOrEmpty(startElementAttributes["OlapSortAsNumeric"]))
				olapSortAsNumeric = bool.Parse(startElementAttributes["OlapSortAsNumeric"]);

			MetaDataDefinition metadataDefinition = session.Cache.GetDataSource(dataSourceName).MetadataDefinition;
			MetaDataDimension metadata = null;
			if(xtr.Name.Equals("Metadata"))
			{
				metadata = (MetaDataDimension) this.ReadNode("Metadata", new MetaDataDimensionReader(metadataDefinition), context);
				// Attributes on the element take precedence; the metadata supplies caption and
				// base column only where those were missing or empty.
				if (caption == null || caption == string.Empty)
					caption = metadata.Caption;
				if (baseColumn == null || baseColumn == string.Empty)
					baseColumn = metadata.BaseColumn;
			}
			else
			{
				// Without metadata the unique name is used as caption and base column, and the
				// dimension is treated as dead and invisible, with matching metadata built for it.
				caption = uniqueName;
				baseColumn = uniqueName;
				isDeadDimension = true;
				visible = false;
				metadata = new MetaDataDimension(metadataDefinition, baseColumn, caption, DimensionTypes.Standard);
				metadata.IsDeadDimension = true;
				metadata.IsVisible = false;
			}

			IDimension dimension;
			// This collection is handed to CreateDimensionObject while still empty and is filled
			// afterwards from the level nodes or with generated default levels.
			LevelReadOnlyCollection levels = new LevelReadOnlyCollection();
			var isFromCache = false;
			// A cached dimension is reused as is; isFromCache then suppresses later changes to its
			// levels, default member, caption, base column, visibility, dead flag, fields and
			// table.
			if(this.session.Cache.HasDimension(dataSourceName, uniqueName))
			{
				dimension = this.session.Cache.GetDimension(this.dataSourceName, uniqueName);
				isFromCache = true;
			}
			else
				dimension = CreateDimensionObject(levels, uniqueName, metadata);
			
			context.AddDimension(dimension);

			// Measure dimensions go into MeasureDimensions and all others into Dimensions, each
			// added only if no entry with the same unique name is there.
			if (dimension.DimensionType != DimensionTypes.Measure)
			{
				if (!dimension.ParentDataSource.Dimensions.Contains(dimension.UniqueName))
				{
					dimension.ParentDataSource.Dimensions.Add(dimension);
				}
			}
			else
			{
				if (!dimension.ParentDataSource.MeasureDimensions.Contains(dimension.UniqueName))
				{
					dimension.ParentDataSource.MeasureDimensions.Add(dimension);
				}
			}

			// Set before the nested level and member nodes are read.
			this.ContextDimension = dimension;

			//Levels in the real dimension...
			if (this.xtr.MoveToAttribute("Count"))
			{
				ArrayList realDimensionLevels = ReadCollection(context);
				if (!isFromCache && realDimensionLevels.Count > 0)
				{
					for (int i = 0; i < realDimensionLevels.Count; i++)
					{
						ILevel level = (ILevel)realDimensionLevels[i];
						if (!levels.Contains(level.UniqueID))
						{
							levels.Add(level);
						}
					}
				}
			}
			else if (isDeadDimension && levels.Count == 0)
			{
				// For a dead dimension named [Region] with no level nodes, this yields levels
				// [Region].[All Level] and [Region].[Region], both of the all-level type at index
				// 0, and both are registered in the context.
				MetaDataLevel defaultLevel = new MetaDataLevel(metadata, baseColumn, baseColumn, LevelTypes.All_Level);
				defaultLevel.UniqueName = uniqueName + ".[All Level]";
				levels.Add(new Level((Dimension)dimension, 0, defaultLevel, true)); //create a default level

				defaultLevel = new MetaDataLevel(metadata, baseColumn, baseColumn, LevelTypes.All_Level);
				defaultLevel.UniqueName = uniqueName + '.' + uniqueName;
				levels.Add(new Level((Dimension)dimension, 0, defaultLevel, true)); //create a default 'all member' level

				context.AddLevel(levels[0]);
				context.AddLevel(levels[1]);
			}

			//Default Member in the real dimension...
			IMember defMember;
			if (this.xtr.Name == "DefaultMember")
			{
				defMember = (IMember)this.ReadNode("DefaultMember", context);

				// The default member node is read either way so the XML reader moves past it.
				if (!isFromCache)
					dimension.DefaultMember = defMember;
			}

			if (!isFromCache)
			{
				if (caption != null)
					dimension.Caption = caption;
				((Dimension)dimension).BaseColumn = baseColumn;
				dimension.Visible = visible;
				dimension.IsDeadDimension = isDeadDimension;
			}

			bool isReal = true;
			if (startElementAttributes["IsReal"] != null && startElementAttributes["IsReal"] != string.Empty)
				isReal = bool.Parse(startElementAttributes["IsReal"]);
			else
			{
				//temp hack to determine whether or not this is a real dimension
				if (dimension.DimensionType != DimensionTypes.Time)
					isReal = true;
				else
				{
					// When the IsReal attribute is absent, only time dimensions are tested: with
					// years at level 1, the dimension is real only if its last level is days and
					// its BaseColumn equals its metadata's BaseColumn; a time dimension without
					// years at level 1 is real.
					if (dimension.Levels[1].LevelType == LevelTypes.Time_Years)
					{
						if (dimension.LastLevel.LevelType != LevelTypes.Time_Days)
							isReal = false;
						else
						{
							string lastLevelBaseColumn = dimension.BaseColumn;
							string thisDimBaseColumn = ((Dimension) dimension).Metadata.BaseColumn;
							isReal = lastLevelBaseColumn == thisDimBaseColumn;
						}
					}
					else
						isReal = true;
				}
			}
			((Dimension)dimension).IsRealDimension = isReal;

			// These settings, like IsRealDimension above, are applied even to a dimension taken
			// from the cache.
			dimension.Culture = culture;
			dimension.UseOlapDefaultMember = useOlapDefaultMember;
			dimension.OLAPSortAsNumeric = olapSortAsNumeric;
			((Dimension)dimension).HasSharedDimension = hasSharedDim;

			//DimensionFields
			ArrayList dimensionFields = new ArrayList();
			// Fields and table are read whenever present so the XML reader stays aligned, but are
			// attached only to a newly created dimension.
			if (xtr.Name == "DimensionFields")
				dimensionFields = this.ReadCollection(context, new DimensionFieldReader());

			if (!isFromCache)
			{
				for (int i = 0; i < dimensionFields.Count; i++)
				{
					dimension.DimensionFields.Add((DimensionField)dimensionFields[i]);
				}
			}

			//DimensionTable
			DimensionTable dimensionTable = null;
			if (xtr.Name == "DimensionTable")
				dimensionTable = (DimensionTable)this.ReadNode("DimensionTable", new DimensionTableReader(), context);

			if (!isFromCache && dimensionTable != null)
				dimension.DimensionTable = dimensionTable;

			return dimension;

		}

		/// <summary>
		/// Maps child element names to readers that share this session and data source; the four
		/// member element names all go to MemberReader.
		/// </summary>
		protected override GenericReader GetGenericReader(string nodeName)
		{
			switch (nodeName)
			{
				case "AllLevel":	return new AllLevelReader(this.session, this.dataSourceName);
				case "Level":		return new LevelReader(this.session, this.dataSourceName);
				case "Measure":		return new MeasureReader(this.session, this.dataSourceName);
				case "AllMember":
				case "EmptyMember":
				case "Member":
				case "VirtualMember":
					return new MemberReader(this.session, this.dataSourceName);
				case "CalculatedMember": return new CalculatedMemberReader(this.session, this.dataSourceName);
				default: return base.GetGenericReader(nodeName);
			}
		}

		#endregion
	}
}
