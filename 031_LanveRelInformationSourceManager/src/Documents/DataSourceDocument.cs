/*
 * Wraps one DataSource as an application document under an InformationSourceDocument parent, and
 * edits its dimensions, measures, levels, captions and default members. Each edit follows the same
 * steps. It checks that the target belongs here by comparing the hosting data source's Tag with
 * DID, changes the model, and stamps _lastModified with UTC ticks. It then saves through
 * LocalManagerService, sometimes only when saveManager is set, and runs a DSD.* command so
 * attached listeners hear of the change. Static helpers find the linked time dimensions that share
 * a base column. Factory methods build documents from Abacus views, DatasourceInfo or metadata
 * definitions. UpdateDatasource and MergeDatasources fold incoming data into an existing document
 * under locks, disconnecting around the merge and reconnecting afterwards.
 */
namespace LanveRel.InformationSourceManager.Documents
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using LanveRel.InformationSourceManager.Abacus;
	using LanveRel.InformationSourceManager.Cache;
	using LanveRel.InformationSourceManager.Commands;
	using LanveRel.InformationSourceManager.Dimensions;
	using LanveRel.RepositoryServices;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Calculations;
	using Prism.Libraries.QuestionComposition.Data.Slicers;
	using Prism.Libraries.QuestionComposition.Databases;
	using Prism.Libraries.QuestionComposition.Metadata;
	using Prism.Libraries.QuestionComposition.Serialization;
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.AES.Tools;
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Base.Tools;
	using Prism.Runtime.Common.Interfaces;
	using CacheTools = LanveRel.InformationSourceManager.Cache.Tools;
	using Data = Prism.Libraries.QuestionComposition.Data;

	// Registers the command types this document can create; the DSD.* names passed to
	// CreateCommand below are cast with as to these types, so a name that yields a different
	// command type gives null at the cast.
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(DeleteFromDatasourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.DimensionCaptionChanged))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.MeasureCaptionChanged))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(SyncDatasourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(ReplaceDatasourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.LevelCaptionChanged))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(AppendToDatasourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.ActivateDatasource))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.UpdateDatasourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.ExportDatasourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.DatasourceRefreshedCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.DisconnectDataSourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.MeasureAggregationTypeChanged))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.ConnectDataSourceCommand))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.DimensionShown))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.DimensionHidden))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.MeasureAdded))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.MeasureShown))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.MeasureHidden))]
	[Prism.Runtime.AES.AttachCommandAttribute(typeof(Commands.DefaultMemberChanged))]
	public class DataSourceDocument : ApplicationDocument, IModifiable, IShareDocument
	{
		#region Fields 

		/// <summary>
		/// Container attribute for dataSourceDocument node
		/// </summary>
		public const string _Root = "DataSourceDocument";

		public const string _DataSourceObjectNode = "DatasourceObject";

		public const string XmlAbacusProperty = @"Datasource.AbacusData";

		// Synchronization state for this document. It is created fresh with this as owner,
		// replaced by the stored instance when built from a DatasourceInfo, and reloaded in place
		// through LoadFrom when a newer DatasourceInfo is merged.
		private SyncInfo _syncInfo = null;

		// Comes from DatasourceInfo and from merges; IShareDocument.SharedId below returns DID
		// rather than this value.
		private string _sharedId = string.Empty;

		// A non-null view marks the document as Abacus-backed (IsAbacus), which switches Server,
		// Database and DatabaseAlias to read from the view's cloud instead of the parent.
		private Abacus.Model.View _abacusData = null;

		// Assigned once in the constructor after a null check and never reassigned; merges change
		// its contents in place through MergeDataSource and MigrateMembers.
		private DataSource _dsource = null;

		// Created in the constructor with this document as host, so it lives exactly as long as
		// the document.
		private IAssignablesCache _ualCache = null;

		// Copied from DatasourceInfo at construction and again when a newer DatasourceInfo is
		// merged.
		private bool _isMixed;

		internal static readonly int DSR = 2000;

		// Version text recorded at creation; IsDSV1 parses it to decide whether the document
		// predates the second datasource format.
		private string _creationVersion = null;

		private string _serializationVersion = null;

		// UTC ticks of creation, set to now for new documents and overwritten from DatasourceInfo
		// when loaded or merged.
		private long _creationDatetime = 0L;

		#endregion Fields 

		#region Methods 

		// Public Methods 

		/// <returns>calulcations</returns>
		public IEnumerable<CalculatedMember> GetCalculations()
		{
			// Asks the metadata cache for CalculatedMember objects in the measure dimension of
			// this DID, then maps each wrapper through GetCloneCachedObject. The Select is lazy,
			// so those calls run only when the caller enumerates the result.
			CachedObjects measures = MetadataCache.Instance.GetWrappedObjectsByDimensionality(typeof(CalculatedMember).ToString(), Dimensions_Resources.MEASURE_DIMENSION_NAME, DID);
			return measures.Select(o => (CalculatedMember)o.GetCloneCachedObject());
		}

		/// <summary>
		/// Hides the visibility of the dimension levels. <see cref="IDimension.Visible"/>
		/// </summary>
		public void HideDimension(IDimension dim, bool saveManager)
		{
			// Only real dimensions may be hidden, and only ones owned by this document. Ownership
			// is decided by the hosting data source's Tag equalling DID, which
			// CreateDatasourceBody and CreateDatasource set when the document is built.
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			if (!dim.IsRealDimension)
			{
				throw new ArgumentException("Non real dimension cannot be hidden (" + dim.UniqueID + ")");
			}
			if (dim.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(dim.UniqueID + " is hosted by " + dim.ParentDataSource.Tag + " when expecting " + DID);
			}
			// A dimension that is already hidden returns here, so no timestamp change, no save and
			// no DimensionHidden command happen.
			if (!dim.Visible)
			{
				return;
			}

			dim.Visible = false;
			// _lastModified holds UTC ticks; MergeDatasources compares it with an incoming
			// LastModified to decide whether the incoming metadata replaces this document's.
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			// Passing false lets a caller batch several edits and save once; the command below
			// still runs either way.
			if (saveManager)
			{
				LocalManagerService.SaveDatasource(this);
			}

			(this.CreateCommand("DSD.DimensionHidden") as Commands.DimensionHidden).Execute(dim);
		}

		/// <summary>
		/// Makes the dimension levels visible. <see cref="IDimension.Visible"/>
		/// </summary>
		public void ShowDimension(IDimension dim, bool saveManager)
		{
			// Mirrors HideDimension: null, non-real and foreign dimensions throw, an already
			// visible one returns early, otherwise it is shown, stamped, optionally saved and
			// announced with DimensionShown.
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			if (!dim.IsRealDimension)
			{
				throw new ArgumentException("Non real dimension cannot be shown (" + dim.UniqueID + ")");
			}
			if (dim.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(dim.UniqueID + " is hosted by " + dim.ParentDataSource.Tag + " when expecting " + DID);
			}
			if (dim.Visible)
			{
				return;
			}

			dim.Visible = true;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			if (saveManager)
			{
				LocalManagerService.SaveDatasource(this);
			}
			
			(this.CreateCommand("DSD.DimensionShown") as Commands.DimensionShown).Execute(dim);
		}

		/// <summary>
		/// Updates the Default Member of <see cref="IDimension"/> this member belongs to. <see cref="IDimension.DefaultMember"/>
		/// </summary>
		public void SetDefaultMember(IMember member)
		{
			// Unlike the other edits, a null member throws through Exceptions.NullReference, and
			// the save below runs unconditionally.
			if (member == null)
			{
				throw Exceptions.NullReference("member");
			}
			if (member.ParentDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(member.UniqueID + " is hosted by " + member.ParentDataSource.Tag + " when expecting " + DID);
			}
			// The old default is read before it is overwritten so the DefaultMemberChanged command
			// can receive both the previous and the new member.
			IMember prevDefaultMember = member.ParentDimension.DefaultMember;
			// Reference comparison: reassigning the current default returns without saving or
			// raising the command.
			if (member == prevDefaultMember)
			{
				return;
			}

			member.ParentDimension.DefaultMember = member;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			LocalManagerService.SaveDatasource(this);
			
			(this.CreateCommand("DSD.DefaultMemberChanged") as Commands.DefaultMemberChanged).Execute(prevDefaultMember, member);
		}

		/// <summary>
		/// Changes the aggregation type <see cref="IMeasure.AggregationType"/> of the given measure
		/// </summary>
		public void UpdateMeasureAggregationType(IMeasure measure, AggregationTypes aggType)
		{
			PrismNullArgumentException.VerifyNotNull(measure, "measure");
			// ReadOnly measures are rejected before the ownership check, so a read-only foreign
			// measure reports InvalidOperationException rather than ArgumentException.
			if (measure.ReadOnly)
			{
				throw new InvalidOperationException("Cannot update IMeasure.AggregationType when set to ReadOnly");
			}
			if (measure.ParentDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(measure.UniqueID + " is hosted by " + measure.ParentDataSource.Tag + " when expecting " + DID);
			}

			// There is no equality check, so setting the aggregation a measure already has still
			// stamps, saves and raises MeasureAggregationTypeChanged.
			measure.AggregationType = aggType;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			LocalManagerService.SaveDatasource(this);
			
			(this.CreateCommand("DSD.MeasureAggregationTypeChanged") as Commands.MeasureAggregationTypeChanged).Execute(measure);
		}

		/// <summary>
		/// Make make visible to the user
		/// </summary>
		public void ShowMeasure(IMeasure measure)
		{
			PrismNullArgumentException.VerifyNotNull(measure, "measure");
			// Requires that the data source allows measure changes
			// (DimensionSettings.CanModifyMeasures). An already visible measure is still
			// processed, saved and announced.
			if (!DimensionSettings.CanModifyMeasures(this))
			{
				throw new InvalidOperationException("Measure cannot be shown for " + Title + " Because it does not support measure addition");
			}
			if (measure.ParentDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(measure.UniqueID + " is hosted by " + measure.ParentDataSource.Tag + " when expecting " + DID);
			}

			measure.Visible = true;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			// Level 0 of the measure dimension holds the measure members (GetMeasures reads them
			// the same way); they are re-sorted by caption after every visibility change.
			measure.ParentDimension.Levels[0].Members.SortByCaption();
			LocalManagerService.SaveDatasource(this);
			
			(this.CreateCommand("DSD.MeasureShown") as Commands.MeasureShown).Execute(measure);
		}

		/// <summary>
		/// Do not make visible to the user
		/// </summary>
		public void HideMeasure(IMeasure measure, bool saveManager)
		{
			PrismNullArgumentException.VerifyNotNull(measure, "measure");
			// The ownership check runs before the capability check, the reverse of ShowMeasure, so
			// a foreign measure throws ArgumentException even where measures cannot be modified.
			if (measure.ParentDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(measure.UniqueID + " is hosted by " + measure.ParentDataSource.Tag + " when expecting " + DID);
			}
			if (!DimensionSettings.CanModifyMeasures(this))
			{
				throw new InvalidOperationException("Measure cannot be Hidden for " + Title + " Because it does not support measure addition");
			}

			measure.Visible = false;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			measure.ParentDimension.Levels[0].Members.SortByCaption();
			if (saveManager)
			{
				LocalManagerService.SaveDatasource(this);
			}

			(this.CreateCommand("DSD.MeasureHidden") as Commands.MeasureHidden).Execute(measure);
		}

		/// <summary>
		/// Do not make visible to the user
		/// </summary>
		public void HideMeasure(IDimension sourceDimension, AggregationTypes aggType, bool saveManager)
		{
			// Finds the measure built from this dimension's base column with the given
			// aggregation; when none exists the call does nothing and raises no command.
			PrismNullArgumentException.VerifyNotNull(sourceDimension, "sourceDimension");
			if (sourceDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(sourceDimension.UniqueID + " is hosted by " + sourceDimension.ParentDataSource.Tag + " when expecting " + DID);
			}

			IMeasure m = DimensionSettings.GetMeasure(sourceDimension.ParentDataSource, sourceDimension.BaseColumn, aggType);
			if (m != null)
			{
				HideMeasure(m, saveManager);
			}
		}

		/// <summary>
		/// Creates a measure of the dimension with the given aggregation function and sets it as visible
		/// </summary>
		public void CreateMeasure(IDimension sourceDimension, String caption, AggregationTypes aggType, bool saveManager)
		{
			// The guards reject a null caption or dimension, data sources that cannot modify
			// measures, measure dimensions, foreign dimensions and time dimensions, in that order.
			PrismNullArgumentException.VerifyNotNull(caption, "caption");
			PrismNullArgumentException.VerifyNotNull(sourceDimension, "sourceDimension");
			if (!DimensionSettings.CanModifyMeasures(this))
			{
				throw new InvalidOperationException("Measure cannot be created for " + Title + " Because it does not support measure addition");
			}
			if (sourceDimension.DimensionType == DimensionTypes.Measure)
			{
				throw new InvalidOperationException("Cannot create measure from measure dimension");
			}
			if (sourceDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(sourceDimension.UniqueID + " is hosted by " + sourceDimension.ParentDataSource.Tag + " when expecting " + DID);
			}
			if (DimensionSettings.IsTimeDimension(sourceDimension))
			{
				throw new NotImplementedException("Measure cannot be created from a time dimension");
			}

			// An existing measure for the same column and aggregation is reused instead of
			// creating a duplicate. A hidden one takes the new caption and goes through
			// ShowMeasure, which always saves and ignores saveManager. A visible one is left
			// untouched, so for a visible Sum of Price the caption argument is dropped and no
			// MeasureAdded command runs.
			IMeasure m = DimensionSettings.GetMeasure(sourceDimension.ParentDataSource, sourceDimension.BaseColumn, aggType);
			if (m != null)
			{
				if (!m.Visible)
				{
					m.Caption = caption;
					ShowMeasure(m);
				}
				return;
			}

			// Only a genuinely new measure reaches this point; the source dimension creates it,
			// and the measure level is re-sorted so it takes its caption-ordered place.
			IMeasure measure = sourceDimension.CreateMeasure(caption, aggType);
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			measure.ParentDimension.Levels[0].Members.SortByCaption();
			if (saveManager)
			{
				LocalManagerService.SaveDatasource(this);
			}

			(this.CreateCommand("DSD.MeasureAdded") as Commands.MeasureAdded).Execute(measure);
		}

		/// <summary>
		/// Updates Caption (Name) for given measure.
		/// </summary>
		public void UpdateCaption(IMeasure measure, String newCaption)
		{
			// Renames without a ReadOnly check, re-sorts the measure level so ordering by caption
			// still holds, always saves, then raises MeasureCaptionChanged.
			PrismNullArgumentException.VerifyNotNull(measure, "measure");
			PrismNullArgumentException.VerifyNotNull(newCaption, "newCaption");
			if (measure.ParentDimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(measure.UniqueID + " is hosted by " + measure.ParentDataSource.Tag + " when expecting " + DID);
			}

			measure.Caption = newCaption;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			measure.ParentDimension.Levels[0].Members.SortByCaption();
			LocalManagerService.SaveDatasource(this);
			
			(this.CreateCommand("DSD.MeasureCaptionChanged") as Commands.MeasureCaptionChanged).Execute(measure);
		}

		/// <summary>
		/// Updates Caption (Name) for given dimension
		/// </summary>
		public void UpdateCaption(IDimension dimension, String newCaption, bool saveManager)
		{
			PrismNullArgumentException.VerifyNotNull(dimension, "dimension");
			PrismNullArgumentException.VerifyNotNull(newCaption, "newCaption");
			if (dimension.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(dimension.UniqueID + " is hosted by " + dimension.ParentDataSource.Tag + " when expecting " + DID);
			}

			// Every dimension sharing the base column is renamed together. A lone dimension goes
			// through RenameDefaultDimension; a column with linked dimensions, such as a date with
			// several time breakdowns, goes through RenameMultiDimension so their captions stay
			// consistent.
			List<IDimension> dims = GetSameBaseColumnDimensions(dimension);
			if (dims.Count == 1)
			{
				DimensionSettings.RenameDefaultDimension(dims[0], newCaption);
			}
			else
			{
				DimensionSettings.RenameMultiDimension(dims, newCaption);
			}
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			// The whole dimension collection is re-sorted because the new caption can move the
			// renamed dimensions.
			DataSource.Dimensions.SortByCaption();
			if (saveManager)
			{
				LocalManagerService.SaveDatasource(this);
			}

			// One DimensionCaptionChanged command is raised for each renamed dimension, including
			// linked ones the caller did not pass in.
			for (int i = 0; i < dims.Count; i++)
			{
				(this.CreateCommand("DSD.DimensionCaptionChanged") as Commands.DimensionCaptionChanged).Execute(dims[i]);
			}
		}

		/// <summary>
		/// Updates Caption (Name) for given level
		/// </summary>
		public void UpdateCaption(ILevel level, String newCaption)
		{
			PrismNullArgumentException.VerifyNotNull(level, "level");
			PrismNullArgumentException.VerifyNotNull(newCaption, "newCaption");
			if (level.ParentDataSource.Tag != DID)
			{
				throw new ArgumentException(level.UniqueID + " is hosted by " + level.ParentDataSource.Tag + " when expecting " + DID);
			}

			// Level renames always save and, unlike measure and dimension renames, re-sort
			// nothing.
			level.Caption = newCaption;
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			LocalManagerService.SaveDatasource(this);
			
			(this.CreateCommand("DSD.LevelCaptionChanged") as Commands.LevelCaptionChanged).Execute(level);
		}

		public void RemoveRepositoryData()
		{
			// With no repository document instance there is nothing to clean, so the method
			// returns silently.
			var repoDoc = RepositoryDocument.TryGetInstance();
			if (repoDoc == null)
			{
				return;
			}

			// Selects the repository files of this type whose DataSourceDID property equals this
			// document's DID, and removes them without asking the user.
			var toRem = repoDoc[RepositoryTypes.Dravovex].GetFilesByPropertyValue("DataSourceDID", DID);
			repoDoc.RemoveWithoutPrompt(toRem);
		}

		#region Static 

		// Depth-first search that returns true when curr has the searched UniqueID, or when any
		// assigned input parameter value that is itself a slicer leads to it. For example, if
		// slicer A's parameter holds B and B's parameter holds C, searching for C from A goes A,
		// then B, then C, and returns true.
		private static bool IsDefinedWith_Helper(ISlicer curr, ISlicer slicerToSearchFor)
		{
			if (curr.UniqueID.Equals(slicerToSearchFor.UniqueID))
			{
				return true;
			}
			if (curr.InputParameter != null && curr.InputParameter.IsAssigned)
			{
				Data.Parameterization.IAssignable[] ar = curr.InputParameter.Value.AsIAssignableArray;
				for (int i = 0; i < ar.Length; i++)
				{
					if (ar[i] is Data.Slicers.ISlicer && IsDefinedWith_Helper(ar[i] as Data.Slicers.ISlicer, slicerToSearchFor))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <returns>true if defined</returns>
		public static bool IsDefinedWith(ISlicer slicerToCheck, ISlicer slicerToSearchFor)
		{
			// A null on either side is answered false instead of throwing.
			if (slicerToCheck == null || slicerToSearchFor == null)
			{
				return false;
			}
			return IsDefinedWith_Helper(slicerToCheck, slicerToSearchFor);
		}

		/// <returns>measures dimension</returns>
		public static IDimension GetMeasuresDimension(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			return dsdoc.DataSource.MeasureDimensions[0];
		}

		/// <returns>measures</returns>
		public static List<IMeasure> GetMeasures(DataSourceDocument dsdoc)
		{
			// Builds a list of the visible measures only; members of level 0 that are not
			// IMeasure, or are hidden, are skipped.
			MemberReadOnlyCollection measuresMembers = GetMeasuresDimension(dsdoc).Levels[0].Members;
			List<IMeasure> measures = new List<IMeasure>();
			for (int i = 0; i < measuresMembers.Count; i++)
			{
				IMeasure measure = measuresMembers[i] as IMeasure;
				if (measure != null && measure.Visible)
				{
					measures.Add(measure);
				}
			}
			return measures;
		}

		/// <returns>true if can edit</returns>
		public static bool CanEditDatasource(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			// A data source is editable exactly when it has a TableSchema.
			return ((dsdoc.DataSource.TableSchema == null) == false);
		}

		/// <returns>dimension</returns>
		public static IDimension GetDimensionality(Data.Parameterization.IAssignable assignable)
		{
			// The type tests run in order, so an object that is both an IMemberExpression and a
			// slicer resolves as a member expression. A placeholder yields null and any other type
			// throws ArgumentException; a null argument fails all tests and throws
			// NullReferenceException when the message calls GetType.
			if (assignable is Data.Calculations.IMemberExpression)
			{
				return (assignable as Data.Calculations.IMemberExpression).ParentDimension;
			}
			else if (assignable is Data.Slicers.ISlicer)
			{
				return (assignable as Data.Slicers.ISlicer).Dimensionality;
			}
			else if (assignable is Data.Sets.Set)
			{
				return (assignable as Data.Sets.Set).Dimensionality;
			}
			else if (assignable is Data.Parameterization.AssignablesPlaceholder)
			{
				return null;
			}
			else if (assignable is IDimension)
			{
				return (IDimension)assignable;
			}
			else if (assignable is ILevel)
			{
				return ((ILevel)assignable).ParentDimension;
			}
			else
			{
				throw new ArgumentException("Expected Type not found (IMember / ISlicer / IVariable) instead got " + assignable.GetType().ToString());
			}
		}

		/// <returns>datasource id</returns>
		public static string GetDatasourceId(Data.Parameterization.IAssignable assignable)
		{
			// Returns the Tag of the owning data source, which for documents built here equals the
			// document's DID. A placeholder returns null and unrecognised types throw
			// ArgumentException.
			if (assignable is Data.Calculations.IMemberExpression)
			{
				return (assignable as IMember).ParentDataSource.Tag;
			}
			else if (assignable is ILevel)
			{
				return (assignable as ILevel).ParentDataSource.Tag;
			}
			else if (assignable is IDimension)
			{
				return (assignable as IDimension).ParentDataSource.Tag;
			}
			else if (assignable is MeasuredValue)
			{
				return (assignable as MeasuredValue).DataSource.Tag;
			}
			else if (assignable is Data.Slicers.ISlicer)
			{
				return (assignable as Data.Slicers.ISlicer).ParentDataSource.Tag;
			}
			else if (assignable is Data.Sets.Set)
			{
				return (assignable as Data.Sets.Set).ParentDataSource.Tag;
			}
			else if (assignable is Data.Parameterization.AssignablesPlaceholder)
			{
				return null;
			}
			else
			{
				throw new ArgumentException("Expected Type not found (IMember / ISlicer / IVariable) instead got " + assignable.GetType().ToString());
			}
		}

		/// <returns>datasource</returns>
		public static DataSourceDocument GetDatasource(Data.Parameterization.IAssignable assignable)
		{
			// Members and levels are resolved through the manager by Tag string, while the other
			// kinds pass the DataSource object to the manager's other GetDataSource overload.
			// IMember is tested before IMemberExpression, so an object implementing both uses the
			// Tag path.
			if (assignable is IMember)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as IMember).ParentDataSource.Tag);
			}
			else if (assignable is ILevel)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as ILevel).ParentDataSource.Tag);
			}
			else if (assignable is IDimension)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as IDimension).ParentDataSource);
			}
			else if (assignable is MeasuredValue)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as MeasuredValue).DataSource);
			}
			else if (assignable is Data.Slicers.ISlicer)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as Data.Slicers.ISlicer).ParentDataSource);
			}
			else if (assignable is Data.Sets.Set)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as Data.Sets.Set).ParentDataSource);
			}
			else if (assignable is Data.Calculations.IMemberExpression)
			{
				return InformationSourceManagerDocument.GetManager().GetDataSource((assignable as Data.Calculations.IMemberExpression).ParentDataSource);
			}
			else if (assignable is Data.Parameterization.AssignablesPlaceholder)
			{
				return null;
			}
			else
			{
				throw new ArgumentException("Expected Type not found (IMember / ISlicer / IVariable) instead got " + assignable.GetType().ToString());
			}
		}

		#region Time 

		/// <returns>true if d1 is higher </returns>
		public static bool IsHigher(IDimension d1, IDimension d2)
		{
			// Answers false unless both are time dimensions with date-time members built on the
			// same base column. Higher then means more levels, so a Year-Month-Day dimension with
			// 3 levels is higher than a Year dimension with 1.
			PrismNullArgumentException.VerifyNotNull(d1, "d1");
			PrismNullArgumentException.VerifyNotNull(d2, "d2");
			if ((d1 is Data.Time.ITimeDimension) == false || (d2 is Data.Time.ITimeDimension) == false)
			{
				return false;
			}
			if ((d1 as Data.Time.ITimeDimension).HasDateTimeMembers == false || (d2 as Data.Time.ITimeDimension).HasDateTimeMembers == false)
			{
				return false;
			}
			if (d1.BaseColumn != d2.BaseColumn)
			{
				return false;
			}

			return d1.Levels.Count > d2.Levels.Count;
		}

		/// <returns>true if he invisible dimension is part of multi level heirarchy</returns>
		public static bool IsInvisibleDimensionPartOfMultiLevelHeirarchy(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			// True only for a hidden, non-real dimension whose base column has more than one
			// invisible dimension, that is, one piece of a multi-level time hierarchy.
			return dim.Visible == false && dim.IsRealDimension == false && dim.ParentDataSource.FindInvisibleDimensionsByBaseColumn(dim.BaseColumn).Count > 1;
		}

		/// <returns>next</returns>
		public static IDimension GetNextDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");
			// Visible dimensions have no next dimension. Otherwise the linked list is sorted by
			// ascending level count, and the entry at the index equal to this dimension's level
			// count is the next one. With linked dimensions of 1, 2 and 3 levels, a 1-level
			// dimension gets index 1, the 2-level one; a 3-level dimension gets 3 >= 3 and returns
			// null.
			if (dim.Visible)
			{
				return null;
			}
			List<IDimension> linked = GetLinkedDimensions(dim);
			if (dim.Levels.Count >= linked.Count)
			{
				return null;
			}
			return linked[dim.Levels.Count];
		}

		/// <returns>linked dimensions</returns>
		public static List<IDimension> GetLinkedDimensions(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			// Gathers the invisible dimensions on the same base column and sorts them so index 0
			// has the fewest levels, which GetYearDimension relies on. When there are none, the
			// list holds only dim itself, so callers always get at least one entry.
			List<IDimension> linkedDims = dim.ParentDataSource.FindInvisibleDimensionsByBaseColumn(dim.BaseColumn).ToList<IDimension>();
			if (linkedDims.Count == 0)
			{
				linkedDims.Add(dim);
			}
			else
			{
				linkedDims.Sort((a, b) => a.Levels.Count.CompareTo(b.Levels.Count));
			}
			return linkedDims;
		}

		/// <returns>same base column dimensions</returns>
		public static List<IDimension> GetSameBaseColumnDimensions(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			// Includes visible and invisible dimensions alike, and dim itself when it is in its
			// data source's collection.
			List<IDimension> linkedDims = new List<IDimension>();
			DimensionReadOnlyCollection dims = dim.ParentDataSource.Dimensions;
			for (int i = 0; i < dims.Count; i++)
			{
				if (dims[i].BaseColumn == dim.BaseColumn)
				{
					linkedDims.Add(dims[i]);
				}
			}
			return linkedDims;
		}

		/// <returns>day level</returns>
		public static ILevel GetDayLevel(Data.Time.ITimeDimension dim)
		{
			// Returns null when no linked time dimension has a day level; a null dim throws inside
			// GetDayDimension.
			ILevel level = null;
			Data.Time.ITimeDimension d = GetDayDimension(dim);
			if (d != null)
			{
				level = d.DayLevel;
			}
			return level;
		}

		/// <returns>year dimension</returns>
		public static Data.Time.ITimeDimension GetYearDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			// The fewest-level linked dimension, cast to a time dimension; null when that
			// dimension is not a time dimension.
			return GetLinkedDimensions(dim)[0] as Data.Time.ITimeDimension;
		}

		/// <returns>timestamp dimension</returns>
		public static IDimension GetTimestampDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			return GetLinkedDimensions(dim).FirstOrDefault(d => d.DimensionType == DimensionTypes.TimeStamp);
		}

		/// <returns>day dimension</returns>
		public static Data.Time.ITimeDimension GetDayDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			// For OLAP connections the dimension itself is used, or null if it is not a time
			// dimension. Otherwise the first linked time dimension, in ascending level order, that
			// has a day level is returned.
			if (dim.ParentDataSource.ParentConnection.IsOlap)
			{
				return dim as Data.Time.ITimeDimension;
			}
			return GetLinkedDimensions(dim).OfType<Data.Time.ITimeDimension>().FirstOrDefault(d => d.DayLevel != null);
		}

		/// <returns>days of the week</returns>
		public static IDimension GetDaysOfWeekDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			List<IDimension> timeDims = GetSameBaseColumnDimensions(dim);
			IDimension weekDaysDimension = null;
			for (int i = 0; i < timeDims.Count; i++)
			{
				// The weekday dimension is recognised only by its caption containing the resource
				// postfix, so a caption renamed without that postfix is no longer found and null
				// is returned.
				if (timeDims[i].Caption.Contains(Dimensions_Resources.POSTFIX_Weekdays))
				{
					weekDaysDimension = timeDims[i];
					break;
				}
			}
			return weekDaysDimension;
		}

		/// <returns>weeks dimension</returns>
		public static IDimension GetWeeksDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			List<IDimension> timeDims = GetSameBaseColumnDimensions(dim);
			IDimension weeksDimension = null;
			for (int i = 0; i < timeDims.Count; i++)
			{
				// Same caption-postfix search as the weekday lookup, using the weeks postfix; the
				// first match in collection order wins.
				if (timeDims[i].Caption.Contains(Dimensions_Resources.POSTFIX_Weeks))
				{
					weeksDimension = timeDims[i];
					break;
				}
			}
			return weeksDimension;
		}

		/// <returns>days dimension</returns>
		public static Data.Time.ITimeDimension GetDaysDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			if (dim.ParentDataSource.ParentConnection.IsOlap)
			{
				return dim as Data.Time.ITimeDimension;
			}
			// Same lookup as GetDayDimension: OLAP returns dim itself, otherwise the first linked
			// time dimension carrying a day level.
			return GetLinkedDimensions(dim).OfType<Data.Time.ITimeDimension>().FirstOrDefault(d => d.DayLevel != null);
		}

		/// <returns>months dimension</returns>
		public static Data.Time.ITimeDimension GetMonthsDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			if (dim.ParentDataSource.ParentConnection.IsOlap)
			{
				return dim as Data.Time.ITimeDimension;
			}
			// OLAP returns dim itself; otherwise the first linked time dimension, fewest levels
			// first, that carries a month level.
			return GetLinkedDimensions(dim).OfType<Data.Time.ITimeDimension>().FirstOrDefault(d => d.MonthLevel != null);
		}

		/// <returns>quarters</returns>
		public static Data.Time.ITimeDimension GetQuartersDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			if (dim.ParentDataSource.ParentConnection.IsOlap)
			{
				return dim as Data.Time.ITimeDimension;
			}
			// OLAP returns dim itself; otherwise the first linked time dimension, fewest levels
			// first, that carries a quarter level.
			return GetLinkedDimensions(dim).OfType<Data.Time.ITimeDimension>().FirstOrDefault(d => d.QuarterLevel != null);
		}

		#endregion Time

		/// <returns>a real dimension</returns>
		public static IDimension GetMultiLevelDimension(IDimension dim)
		{
			PrismNullArgumentException.VerifyNotNull(dim, "dim");

			// Real dimensions are returned as they are; a hidden piece of a hierarchy maps to the
			// visible dimension on the same base column.
			if (dim.IsRealDimension)
			{
				return dim;
			}
			else
			{
				return dim.ParentDataSource.FindVisibleDimensionByBaseColumn(dim.BaseColumn);
			}
		}

		// Returns the finer time dimensions from the last level down. A dimension ending in days
		// gives days; one ending in months gives months and days; one ending in quarters gives
		// quarters, months and days. Any other last level, such as years, gives an empty sequence,
		// and lookups that found nothing are filtered out lazily.
		public static IEnumerable<IDimension> GetLowerDimensions(Data.Time.ITimeDimension dim)
		{
			if (dim == null)
			{
				return null;
			}

			List<IDimension> ar = new List<IDimension>();
			if (dim.LastLevel.LevelType == LevelTypes.Time_Days)
			{
				ar.Add(GetDaysDimension(dim));
			}
			else if (dim.LastLevel.LevelType == LevelTypes.Time_Months)
			{
				ar.Add(GetMonthsDimension(dim));
				ar.Add(GetDaysDimension(dim));
			}
			else if (dim.LastLevel.LevelType == LevelTypes.Time_Quarters)
			{
				ar.Add(GetQuartersDimension(dim));
				ar.Add(GetMonthsDimension(dim));
				ar.Add(GetDaysDimension(dim));
			}
			return ar.Where(d => d != null);
		}

		#endregion Static 

		/// <returns>settings</returns>
		public DimensionSettings GetDimensionSettings(IDimension dim)
		{
			// Time dimensions get TimeDimensionSettings and every other dimension the plain
			// DimensionSettings, both bound to this document.
			if (DimensionSettings.IsTimeDimension(dim))
			{
				return new TimeDimensionSettings(this, dim as Data.Time.ITimeDimension);
			}
			return new DimensionSettings(this, dim);
		}

		/// <returns>true if dimension is contained</returns>
		public bool HasDimension(string caption)
		{
			// Exact, case-sensitive caption match over all dimensions, hidden ones included,
			// unlike GetDimension, which ignores case.
			for (int i = 0; i < _dsource.Dimensions.Count; i++)
			{
				if (_dsource.Dimensions[i].Caption == caption)
				{
					return true;
				}
			}
			return false;
		}

		public static void SetSynchronizationDimsVisibility(DataSource dsource, bool visible)
		{
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");	
			// Each of the two fixed dimension keys is changed only when present, so data sources
			// lacking one or both are left as they are.
			if (dsource.Dimensions.Contains("42d2330c-094a-41a6-8d9d-81a15eb7587f"))
			{
				dsource.Dimensions["42d2330c-094a-41a6-8d9d-81a15eb7587f"].Visible = visible;
			}
			if (dsource.Dimensions.Contains("8f185b32-5094-4338-96f4-a06e4432c3cc"))
			{
				dsource.Dimensions["8f185b32-5094-4338-96f4-a06e4432c3cc"].Visible = visible;
			}
		}

		public bool IsDSV1
		{
			get
			{
				// Embedded data sources count as first-format datasources regardless of version.
				if (_dsource is EmbeddedDataSource)
				{
					return true;
				}
				// A missing creation version, or one marked with the OLD prefix, is also treated
				// as first format.
				if (string.IsNullOrEmpty(_creationVersion) || _creationVersion.StartsWith("OLD"))
				{
					return true;
				}
				try
				{
					// Otherwise the text is parsed as a Version and compared with the manager's
					// second-format version. Text that Version cannot parse lands in the catch and
					// counts as not first format.
					return new Version(_creationVersion) < InformationSourceManagerDocument._DSv2Version;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		#endregion Methods 

		#region Constructors 

		internal DataSourceDocument(InformationSourceDocument parent, DataSource dsource, string id, string title)
			: base(parent, id, title)
		{
			// The base constructor has already run when dsource is checked. A new document records
			// the current build version as both its creation and serialization version, and now as
			// both its creation and modification time.
			PrismNullArgumentException.VerifyNotNull(dsource, "dsource");
			_ualCache = new IAssignablesCache(this);
			_lastModified = DateTime.Now.ToUniversalTime().Ticks;
			_creationDatetime = DateTime.Now.ToUniversalTime().Ticks;
			_creationVersion = CommonConstants.Version;
			_serializationVersion = CommonConstants.Version;
			_dsource = dsource;
			_syncInfo = new SyncInfo(this);
		}

		// Chains to the main constructor, then overwrites its defaults with the stored values.
		// AbacusData is assigned through the property so the cloud trimming in its setter runs.
		internal DataSourceDocument(InformationSourceDocument parent, DatasourceInfo data)
			: this(parent, data.Datasource, data.DID, data.Title)
		{
			_sharedId = data.SharedId;
			_lastModified = data.LastModified;
			_isMixed = data.IsMixed;
			_syncInfo = data.SynchronizationInfo;
			_creationVersion = data.CreationVersion;
			_serializationVersion = data.SerializationVersion;
			_creationDatetime = data.CreationDateTime;
			AbacusData = data.AbacusData;
		}

		#endregion Constructors 

		#region Properties 

		/// <returns>true if is abacus</returns>
		public bool IsAbacus
		{
			get
			{
				// Abacus-backed exactly when a view is attached; AbacusData's setter is the only
				// place that changes this.
				return !(_abacusData == null);
			}
		}

		/// <returns>datetime when this was created as Int64</returns>
		public long CreationDateTime
		{
			get
			{
				return _creationDatetime; 
			}
		}

		/// <summary>
		/// The information needed to serialize this document
		/// </summary>
		public DatasourceInfo DSINFO
		{
			get
			{
				// Builds a new DatasourceInfo snapshot on every read, so UpdateDatasource can
				// change the returned object without touching the document until the merge.
				return new DatasourceInfo(this);
			}
		}

		/// <summary>
		/// Syncrhonization info
		/// </summary>
		public SyncInfo SynchronizationInfo
		{
			get
			{
				return _syncInfo;
			}
		}

		public string SerializationVersion
		{
			get
			{
				return _serializationVersion;
			}
		}

		public string CreationVersion
		{
			get
			{
				return _creationVersion; 
			}
		}

		public IAssignablesCache UALCache
		{
			get
			{
				return _ualCache;
			}
		}

		/// <summary>
		/// Returns the count of all the visible dimensions within the datasource
		/// Doesn't count dead dimensions
		/// </summary>
		public int VisibleDimensionsCount
		{
			get
			{
				// Counts dimensions that are both visible and not marked dead; MergeDatasources
				// marks dimensions dead when they appear only in older incoming data.
				int count = 0;
				for (int i = 0; i < _dsource.Dimensions.Count; i++)
				{
					if (_dsource.Dimensions[i].Visible && !_dsource.Dimensions[i].IsDeadDimension)
					{
						count++;
					}
				}
				return count;
			}
		}

		public MetaDataDefinition Definition
		{
			get
			{
				return _dsource.MetadataDefinition;
			}
		}

		/// <summary>
		/// Gets the knowledge base that contains this document.
		/// </summary>
		/// <returns>parent</returns>
		public InformationSourceDocument Parent
		{
			get
			{
				// Null when the base parent is not an InformationSourceDocument.
				return base.Parent as InformationSourceDocument;
			}
		}

		/// <summary>
		/// Gets the underlying DataSource
		/// </summary>
		public virtual DataSource DataSource
		{
			get
			{
				return _dsource;
			}
		}

		/// <summary>
		/// Gets or sets the underlying Abacus view;
		/// </summary>
		public virtual Abacus.Model.View AbacusData
		{
			get
			{
				return _abacusData;
			}
			internal set
			{
				// Keeps only this view in its cloud's Views list, compared by reference, which
				// changes the view object passed in. For views [A, B, C] with B assigned: i=0
				// removes A, leaving [B, C]; i=0 is now B, so i becomes 1; C is removed, leaving
				// [B]. The index advances only when an entry is kept.
				_abacusData = value;
				if (value != null)
				{
					int i = 0;
					while (i < _abacusData.Cloud.Views.Count)
					{
						if (ReferenceEquals(_abacusData.Cloud.Views[i], _abacusData))
						{
							i++;
						}
						else
						{
							_abacusData.Cloud.Views.RemoveAt(i);
						}
					}
				}
			}
		}

		public IDatabase DatabaseInstance
		{
			get
			{
				// Looked up through ProvidersService on every read rather than cached.
				return ProvidersService.GetDatabase(DataSource);
			}
		}

		/// <summary>
		/// Gets the friendly database name
		/// </summary>
		/// <returns>database</returns>
		public string DatabaseAlias
		{
			get
			{
				String database = null;
				// Abacus documents use the cloud's name; others take the parent's database. File
				// providers reduce that to a lowercased file name with underscores turned to
				// spaces, so a path ending in Sales_Data.xlsx becomes "sales data.xlsx".
				if (IsAbacus)
				{
					database = AbacusData.Cloud.Name;
				}
				else
				{
					database = Parent.Database;
					if (ProvidersService.IsFileProvider(this))
					{
						database = Path.GetFileName(database);
						database = database.ToLower().Replace('_', ' ');
					}
				}
				return database;
			}
		}

		/// <summary>
		/// Gets the database name
		/// </summary>
		/// <returns>database</returns>
		public string Database
		{
			get
			{
				if (IsAbacus)
				{
					return AbacusData.Cloud.ConnectivityProperties.Database;
				}
				return Parent.Database;
			}
			set
			{
				// Abacus documents write the value to both the cloud and the parent; unlike
				// Server, this setter does not change LastModified.
				if (IsAbacus)
				{
					AbacusData.Cloud.ConnectivityProperties.Database = value;
				}
				Parent.Database = value;
			}
		}

		/// <summary>
		/// Gets the server name
		/// </summary>
		/// <returns>server</returns>
		public string Server
		{
			get
			{
				if (IsAbacus)
				{
					return AbacusData.Cloud.ConnectivityProperties.Server;
				}
				return Parent.Server;
			}
			set
			{
				// The parent is written only when its value differs, but LastModified is stamped
				// on every assignment, even an unchanged one.
				if (IsAbacus)
				{
					AbacusData.Cloud.ConnectivityProperties.Server = value;
				}
				if (Parent.Server != value)
				{
					Parent.Server = value;
				}
				LastModified = DateTime.Now.ToUniversalTime().Ticks;
			}
		}

		public readonly object SyncRoot = new object();

		/// <returns>dsource</returns>
		public static DataSourceDocument CreateDatasource(Abacus.Model.View view)
		{
			// Reuses the manager's information source with the ID derived from the view's cloud
			// when one exists, otherwise builds a new one, then creates and measure-syncs the
			// datasource under it.
			PrismNullArgumentException.VerifyNotNull(view, "view");
			InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();

			InfosourceInfo iiNfo = null;

			iiNfo = DatasourceTools.CreateInfosourceInfo(view.Cloud);
			InformationSourceDocument iSource = null;
			if (manager.Children.ContainsKey(iiNfo.ID))
			{
				iSource = manager.GetInformationSource(iiNfo.ID);
			}
			else
			{
				iSource = new InformationSourceDocument(manager, iiNfo);
			}
			DataSourceDocument dsdoc = CreateDatasource(iSource, view);
			CacheTools.SyncMeasures(view, dsdoc);
			return dsdoc;
		}

		/// <returns>datasource</returns>
		internal static DataSourceDocument CreateDatasource(InformationSourceDocument parent, DatasourceInfo dsinfo)
		{
			// Tag is set to DID so the ownership checks in the edit methods pass. Measures are
			// synced from the view only for Abacus-backed info, after the document has been saved.
			DataSourceDocument doc = new DataSourceDocument(parent, dsinfo);
			doc.DataSource.Tag = doc.DID;
			doc.AbacusData = dsinfo.AbacusData;
			LocalManagerService.SaveDatasource(doc);
			if (dsinfo.AbacusData != null)
			{
				CacheTools.SyncMeasures(dsinfo.AbacusData, doc);
			}
			return doc;
		}

		/// <returns>datasource</returns>
		internal static DataSourceDocument CreateDatasource(InformationSourceDocument parent, Abacus.Model.View abacusView)
		{
			// The unique name serves both as the new DID and as the DataSource name, while the
			// view's own name becomes the title.
			String name = ISMNames.GetUniqueName(abacusView);
			DataSource dsource = DatasourceTools.CreateDatasource(abacusView, parent.UalConnection, name);
			DataSourceDocument dsnewdoc = CreateDatasourceBody(parent, dsource, name, abacusView.Name);
			dsnewdoc.AbacusData = abacusView;
			LocalManagerService.SaveDatasource(dsnewdoc);
			CacheTools.SyncMeasures(abacusView, dsnewdoc);
			return dsnewdoc;
		}

		/// <returns>datasource</returns>
		internal static DataSourceDocument CreateDatasource(InformationSourceDocument parent, MetaDataDefinition def)
		{
			// The definition is copied under a freshly generated GUID, which becomes the DID,
			// while the original definition name becomes the caption.
			string caption = def.Name;
			string guid = KeyGen.Instance.GenerateNewGuid();
			def = new MetaDataDefinition(def, guid);
			DataSource dsource = new DataSource(parent.UalConnection, def);
			DataSourceDocument dsAtParent = CreateDatasourceBody(parent, dsource, guid, caption);
			LocalManagerService.SaveDatasource(dsAtParent);
			return dsAtParent;
		}

		/// <returns>datasource</returns>
		private static DataSourceDocument CreateDatasourceBody(InformationSourceDocument parent, DataSource dsource, String did, String caption)
		{
			// A live application document with the same DID is disposed first, so the new document
			// is the only one registered under that ID.
			if (ApplicationInstance.Instance.ContainsAppDoc(did))
			{
				ApplicationInstance.Instance.GetAppDoc(did).Dispose();
			}
			DataSourceDocument newDocument = new DataSourceDocument(parent, dsource, did, caption);
			dsource.Tag = did;
			dsource.UseMonetDb = false;
			return newDocument;
		}

		/// <returns>whether the existing view can be updated to the new view</returns>
		public static bool CanUpdateAbacusDatasource(Abacus.Model.View existingView, Abacus.Model.View newView)
		{
			// Refuses only one combination: a new cloud at version 1.3 or above replacing an
			// existing cloud below 1.3. Existing 1.2 with new 1.3 gives false; existing 1.3 with
			// new 1.2 gives true.
			if (newView.Cloud.Version >= new Version(1, 3) && existingView.Cloud.Version < new Version(1, 3))
			{
				return false;
			}

			return true;
		}

		// Serializes UpdateDatasource calls; MergeDatasources takes its own separate lock inside
		// this one.
		private static readonly object UpdateSyncRoot = new object();

		/// <summary>
		/// Updates view with underlying Abacus data, without refreshing the db
		/// </summary>
		public static void UpdateDatasource(DataSourceDocument dsdoc, Abacus.Model.View abacusView)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			PrismNullArgumentException.VerifyNotNull(abacusView, "abacusView");

			lock (UpdateSyncRoot)
			{
				DatasourceInfo nfo;
				// A refused version change returns silently: nothing is merged, saved or
				// announced.
				if (dsdoc.IsAbacus && abacusView != null)
				{
					if (CanUpdateAbacusDatasource(dsdoc.AbacusData, abacusView) == false)
					{
						return;
					}
				}
				nfo = dsdoc.DSINFO;
				// The incoming DataSource is built from the view. LastModified is raised to the
				// cloud's update time when that is later, so the merge takes the replacing branch.
				// For example, a document stamped 100 ticks with a cloud updated at 200 gets 200,
				// and 200 > 100 selects the full merge.
				nfo.Datasource = DatasourceTools.CreateDatasource(abacusView);
				if (nfo.LastModified < abacusView.Cloud.LastUpdatedTime.Ticks)
				{
					nfo.LastModified = abacusView.Cloud.LastUpdatedTime.Ticks;
				}
				nfo.AbacusData = abacusView;
				if (abacusView != null)
				{
					nfo.Title = abacusView.Name;
				}
				// The merge saves but raises no refresh itself; measures are synced first and the
				// Refreshed command runs afterwards.
				MergeDatasources(dsdoc, nfo, null, true, false);
				CacheTools.SyncMeasures(abacusView, dsdoc);
				dsdoc.CreateCommand("DSD.Refreshed").Execute();
			}
		}

		#region Merge
		private static readonly object MergeSyncRoot = new object();

		public static void MergeDatasources(DataSourceDocument dsdoc, DatasourceInfo b, string ssid, bool saveDatasource, bool raiseUpdateEvent)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			PrismNullArgumentException.VerifyNotNull(b, "b");

			// Incoming Abacus data that fails the version rule aborts the merge before the
			// connection is touched.
			lock (MergeSyncRoot)
			{
				if (dsdoc.IsAbacus && b.AbacusData != null)
				{
					if (CanUpdateAbacusDatasource(dsdoc.AbacusData, b.AbacusData) == false)
					{
						return;
					}
				}

				InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
				bool dsdocWasOpen = false;
				bool wasConnected = false;
				// Both the data source connection and the parent connection are taken down before
				// the model changes; the flags record what to restore at the end.
				if (dsdoc.IsConnected)
				{
					wasConnected = true;
					dsdoc.DataSource.Disconnect();
				}
				if (dsdoc.Parent.UalConnection.IsOpen)
				{
					dsdocWasOpen = true;
					dsdoc.Parent.UalConnection.Close();
				}

				// Incoming data replaces this document's metadata when its LastModified is later,
				// or when both are Abacus-backed and its cloud was updated later.
				if (b.LastModified > dsdoc.LastModified || (b.AbacusData != null && dsdoc.IsAbacus && b.AbacusData.Cloud.LastUpdatedTime > dsdoc.AbacusData.Cloud.LastUpdatedTime))
				{
					// Identity, versions, title and timestamps are copied from the incoming info,
					// so afterwards the document reports the incoming LastModified, which can even
					// move backwards when only the cloud time was newer.
					dsdoc._syncInfo.LoadFrom(b.SynchronizationInfo);
					dsdoc._isMixed = b.IsMixed;
					dsdoc._name = dsdoc._title = b.Title;
					dsdoc._lastModified = b.LastModified;
					dsdoc._sharedId = b.SharedId;
					dsdoc._serializationVersion = b.SerializationVersion;
					dsdoc._creationVersion = b.CreationVersion;
					dsdoc._creationDatetime = b.CreationDateTime;
					dsdoc._title = b.Title;
					if(b.AbacusData != null)
					{
						dsdoc.AbacusData = b.AbacusData;
					}
					// When both sides are Abacus-backed, the parent is pointed at the incoming
					// cloud's server and database.
					if (dsdoc.AbacusData != null && b.AbacusData != null)
					{
						dsdoc.Parent.Server = b.AbacusData.Cloud.ConnectivityProperties.Server;
						dsdoc.Parent.Database = b.AbacusData.Cloud.ConnectivityProperties.Database;
					}

					// The optimizer database is deleted before the incoming data source is merged
					// in.
					if(dsdoc.DataSource.Optimizer!= null)
					{
						dsdoc.DataSource.Optimizer.DeleteOptimizerDatabase();
					}
					dsdoc.DataSource.MergeDataSource(b.Datasource);
				}
				else
				{
					// Older incoming data keeps this document's metadata. Dimensions that exist
					// only in the incoming data are still added, each marked dead in both the
					// dimension and its metadata, with a dead-dimension tag built from the
					// caption.
					for (int i = 0; i < b.Datasource.Dimensions.Count; i++)
					{
						if (dsdoc.DataSource.Dimensions.Contains(b.Datasource.Dimensions[i].UniqueName) == false)
						{
							foreach (IDimension d in dsdoc.DataSource.AddDimension(b.Datasource.Dimensions[i], false))
							{
								d.IsDeadDimension = true;
								d.Metadata.IsDeadDimension = true;
								d.Metadata.Tag = Abacus.Model.Dimension.GetDead(b.Datasource.Dimensions[i].Caption);
							}
						}
					}

					dsdoc.DataSource.Dimensions.Sort();
					// The dimensions are re-sorted, then members fetched through the incoming data
					// source's session are migrated into this data source.
					dsdoc.DataSource.MigrateMembers(b.Datasource.ParentConnection.Session.GetMembers(b.Datasource));
				}
				if (dsdoc.IsAbacus && b.AbacusData != null)
				{
					// Abacus documents have their dimension fields trimmed against the view
					// attached after the merge.
					DatasourceTools.TrimDimensionFields(dsdoc.DataSource, dsdoc.AbacusData);
				}

				if (saveDatasource)
				{
					LocalManagerService.SaveDatasource(dsdoc);
				}
				// With a serialization ID, the manager's map receives a new context for this data
				// source, and its custom metadata for the pair is cleared.
				if (!string.IsNullOrEmpty(ssid))
				{
					manager.SCMAP.Update(ssid, dsdoc.DID, new SerializationContext(dsdoc.DataSource));
					manager.SCMAP.ClearAllCustomMetadata(ssid, dsdoc.DID);
				}

				if (dsdocWasOpen)
				{
					try
					{
						// If reopening the connection fails, reconnecting is skipped; a failure
						// while reconnecting is swallowed, so the merge itself still counts as
						// done.
						dsdoc.DataSource.ParentConnection.Open();
					}
					catch
					{
						wasConnected = false;
					}
				}
				if (wasConnected)
				{
					try
					{
						dsdoc.DataSource.Connect();
					}
					catch { }
				}
				if (raiseUpdateEvent)
				{
					dsdoc.CreateCommand("DSD.Refreshed").Execute();
				}
			}
		}
		#endregion

		public bool IsConnected
		{
			get
			{
				return _dsource.IsConnected;
			}
		}

		protected void UpdateEnabledStateForConsumers(bool newState)
		{
			// Walks every environment's documents that implement IDatasourceConsumer and sets
			// Enabled on those bound to this DID.
			foreach (Prism.Runtime.AES.Host.Environment env in Application.Environments)
			{
				DocumentsCollection datasourceConsumers = env.RDT.GetDocuments(typeof(IDatasourceConsumer), true);
				for (int i = 0; i < datasourceConsumers.Count; i++)
				{
					IDatasourceConsumer ds = datasourceConsumers[i] as IDatasourceConsumer;
					if (ds.DataSourceDID == DID)
					{
						ds.Enabled = newState;
					}
				}
			}
		}

		/// <returns>whether the connection is ok or not</returns>
		public virtual bool CheckConnection(Prism.Runtime.AES.Host.Environment executingEnvironment)
		{
			// Returns true at once when already connected; otherwise it runs a synchronous,
			// non-silent connect and reports whether it succeeded.
			if (IsConnected)
			{
				return true;
			}
			return ConnectSynch(false, executingEnvironment).Connected;
		}

		/// <returns>the connect data sourrce used</returns>
		public ConnectDataSourceCommand ConnectSynch(bool silent, Prism.Runtime.AES.Host.Environment executingEnvironment)
		{
			// A null environment falls back to the active one. The command is synchronous with
			// AutoSynchEmbedded off, so cmd.Connected is final when returned.
			if (executingEnvironment == null)
			{
				executingEnvironment = base.Application.ActiveEnvironment;
			}
			ConnectDataSourceCommand cmd = this.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
			cmd.AutoSynchEmbedded = false;
			cmd.Env = executingEnvironment;
			cmd.Asynch = false;
			if (silent)
			{
				// A silent run sets ExecutedSilently, and OnCommandExecutionFinished then leaves
				// consumer enabled states unchanged.
				cmd.SilentExecute();
			}
			else
			{
				cmd.Execute();
			}
			return cmd;
		}

		public void ConnectAsynch(bool silent, Prism.Runtime.AES.Host.Environment executingEnvironment, CommandExecuteFinishedDelegate callback)
		{
			if (executingEnvironment == null)
			{
				executingEnvironment = base.Application.ActiveEnvironment;
			}
			ConnectDataSourceCommand cmd = this.CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
			cmd.AutoSynchEmbedded = false;
			cmd.Env = executingEnvironment;
			cmd.Asynch = true;
			// The callback is attached before execution so an early completion is not missed; with
			// no return value, the callback is the only way to learn the result.
			if (callback != null)
			{
				cmd.OnExecutionFinished += new CommandExecuteFinishedDelegate(callback);
			}
			if (silent)
			{
				cmd.SilentExecute();
			}
			else
			{
				cmd.Execute();
			}
		}

		/// <summary>
		/// Returns the textual name of the server/file we connect to
		/// </summary>
		public static string GetDescriptiveOriginText(DataSourceDocument dsdoc)
		{
			// Uses the server name, except for file providers, which show the friendlier file
			// alias instead.
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
			string s = dsdoc.Server;
			if (ProvidersService.IsFileProvider(dsdoc))
			{
				s = dsdoc.DatabaseAlias;
			}
			return s;
		}

		/// <returns>dimension</returns>
		public Data.Dimension GetDimension(string name)
		{
			// Looks through real dimensions first, then measure dimensions, matching caption or
			// UniqueID case-insensitively. The first hit is returned cast to Data.Dimension, which
			// is null if it has another concrete type; no match returns null.
			DimensionReadOnlyCollection dims = DataSource.Dimensions;
			for (int i = 0; i < dims.Count; i++)
			{
				if (dims[i].IsRealDimension)
				{
					if (dims[i].Caption.Equals(name, StringComparison.OrdinalIgnoreCase) || dims[i].UniqueID.Equals(name, StringComparison.OrdinalIgnoreCase))
					{
						return dims[i] as Data.Dimension;
					}
				}
			}
			dims = DataSource.MeasureDimensions;
			for (int i = 0; i < dims.Count; i++)
			{
				if (dims[i].Caption.Equals(name, StringComparison.OrdinalIgnoreCase) || dims[i].UniqueID.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return dims[i] as Data.Dimension;
				}
			}

			return null;
		}

		/// <returns>dimension</returns>
		public Data.Dimension GetDimension(string name, LevelTypes level)
		{
			// Unlike the single-argument overload, the first loop also matches non-real
			// dimensions.
			DimensionReadOnlyCollection dims = DataSource.Dimensions;
			for (int i = 0; i < dims.Count; i++)
			{
				if (dims[i].Caption.Equals(name, StringComparison.OrdinalIgnoreCase) || dims[i].UniqueID.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					// LevelTypes.Undetermined returns the matched dimension itself; otherwise the
					// linked dimension whose last level has that type, or null.
					if (level == LevelTypes.Undetermined)
					{
						return dims[i] as Data.Dimension;
					}
					List<IDimension> sameDims = GetLinkedDimensions(dims[i]);
					// The first linked dimension whose last level has the requested type wins;
					// null when none does.
					return sameDims.FirstOrDefault(d => d.LastLevel.LevelType == level) as Data.Dimension;
				}
			}
			dims = DataSource.MeasureDimensions;
			for (int i = 0; i < dims.Count; i++)
			{
				if (dims[i].Caption.Equals(name, StringComparison.OrdinalIgnoreCase) || dims[i].UniqueID.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					return dims[i] as Data.Dimension;
				}
			}

			return null;
		}

		public override string Title
		{
			get
			{
				return base.Title;
			}
			set
			{
				// A case-insensitive clash with another sibling makes the title unique through
				// StringTools.GetUnique; a new title that differs from this document's own title
				// only in case is kept as given. _name and _title are set together, and
				// LastModified is not changed.
				PrismNullArgumentException.VerifyNotNull(value, "title");
				IDocument existing = Parent.Children.FirstOrDefault(d => d.Title.Equals(value, StringComparison.OrdinalIgnoreCase));
				if (existing != null && !ReferenceEquals(existing, this))
				{
					value = StringTools.GetUnique(value, Parent.Children.Select(d => d.Title));
				}
				_name = _title = value;
			}
		}

		public override void OnCommandExecutionFinished(Prism.Runtime.AES.Commands.ICommand source, CommandEventArgs e)
		{
			// After a connect that was not silent, consumers are enabled or disabled according to
			// the result; after a disconnect that was not silent, they are disabled.
			base.OnCommandExecutionFinished(source, e);
			if (source is ConnectDataSourceCommand)
			{
				ConnectDataSourceCommand cmd = source as ConnectDataSourceCommand;
				if (!cmd.ExecutedSilently)
				{
					UpdateEnabledStateForConsumers(cmd.Connected);
				}
			}
			if (source is DisconnectDataSourceCommand)
			{
				if (!source.ExecutedSilently)
				{
					UpdateEnabledStateForConsumers(false);
				}
			}
		}

		bool IShareDocument.IsShared
		{
			get 
			{
				// Always reports the document as not shared.
				return false;  
			}
		}

		string IShareDocument.SharedId
		{
			get 
			{
				// Exposes DID as the shared ID; the setter discards the value, so _sharedId is not
				// affected.
				return DID; 
			}
			set
			{
			}
		}

		public string Caption
		{
			get
			{
				return this.Title;
			}
		}
		#region IHierarchy implementation

		public string ObjectKey
		{
			get
			{
				return this.DID;
			}
		}
		#endregion

		#endregion Properties

		#region IAssignablesCache

		// Per-document dictionary from string keys to metadata elements, created empty with the
		// owning document as host. Map exposes the live dictionary, so callers add and remove
		// entries directly.
		public class IAssignablesCache
		{
			#region Fields 

			private DataSourceDocument _host;
			private Dictionary<string, IMetadataElement> _map;

			#endregion Fields 

			#region Constructors 

			internal IAssignablesCache(DataSourceDocument host)
			{
				PrismNullArgumentException.VerifyNotNull(host, "host");
				_host = host;
				_map = new Dictionary<string, IMetadataElement>();
			}

			#endregion Constructors 

			#region Properties 

			public Dictionary<string, IMetadataElement> Map
			{
				get
				{
					return _map;
				}
			}

			#endregion Properties 
		}

		#endregion IAssignablesCache
	}
}
