/*
 * Reads and reconciles the calculated measures kept in the metadata cache for one data source
 * document. HasMeasures and GetExistingMeasures query cached calculated-member wrappers on the
 * measure dimension for the document's DID. SyncMeasures compares those wrappers with the measures
 * built from a view. It adds view measures the cache lacks, and deletes dead or obsolete cached
 * measures through the repository document. When MetadataCache.Instance is null, each method
 * returns false, an empty list or nothing.
 */
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.RepositoryServices;
using LanveRel.Repository.Interfaces;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Tools;

namespace LanveRel.InformationSourceManager.Cache
{
	/// <summary>
	/// Measure cache helpers; they do nothing when no metadata cache exists.
	/// </summary>
	public static class Tools
	{
		/// <summary>
		/// Answers from the cache index alone, without loading the wrappers, and counts every
		/// calculated member on the measure dimension, tagged or not.
		/// </summary>
		public static bool HasMeasures(DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

			// A missing cache means no measures rather than an error.
			if (MetadataCache.Instance == null)
				return false;

			return MetadataCache.Instance.HasWrappedObjectsByDimensionality(typeof(CalculatedMember).ToString(),
				Dimensions.Dimensions_Resources.MEASURE_DIMENSION_NAME,
				dsdoc.DID);
		}

		public static IEnumerable<CachedObjectWrap> GetExistingMeasures(View view, DataSourceDocument dsdoc)
		{
			PrismNullArgumentException.VerifyNotNull(view, "view");
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

			// An empty list with zero capacity lets callers enumerate without a null check.
			if (MetadataCache.Instance == null)
				return new List<CachedObjectWrap>(0);

			// get the relevant cached objects
			var objs = MetadataCache.Instance.GetWrappedObjectsByDimensionality(typeof(CalculatedMember).ToString(),
				Dimensions.Dimensions_Resources.MEASURE_DIMENSION_NAME,
				dsdoc.DID);

			// filter by the temp @measure tag
			return
				from o in objs
				where o.Tag != null && o.Tag.Contains("@measure")
				select o;
		}

		/// <summary>
		/// With no cache the method returns before validating its arguments, so null arguments only
		/// throw when a cache exists. The view's measures are mapped by UniqueName with
		/// ToDictionary, which throws if two view measures share a unique name.
		/// </summary>
		public static void SyncMeasures(View view, DataSourceDocument dsdoc)
		{
			if (MetadataCache.Instance == null)
				return;

			PrismNullArgumentException.VerifyNotNull(view, "view");
			PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

			// Without a repository document nothing can be removed, so the method stops before
			// BeginUpdate and no EndUpdate is owed.
			var repoDocument = RepositoryDocument.TryGetInstance();
			if (repoDocument == null)
				return;
			try
			{
				// Opens the batch that the finally block closes with EndUpdate. Both removals
				// below happen inside it.
				repoDocument.BeginUpdate();

				// get dead measures from cache
			var deadmeasures = from o in MetadataCache.Instance.GetWrappedCalculatedMeasures(dsdoc.DataSource.MeasureDimensions[0])
							   where o.Object is CalculatedMember && CMTools.IsDeadDimensionAggregation((CalculatedMember)o.Object)
							   select o;
			// delete dead measures
				repoDocument.RemoveWithoutPrompt(from o in deadmeasures
												 select o.File);

				// Used as sets. A view measure counts as existing if either its unique name
				// matches a cached key or its formula matches a cached formula. For example, a
				// view measure "Profit" with formula "A-B" is not added when any cached measure
				// already has formula "A-B", whatever its key.
				var existingByKey = new Dictionary<string, bool>();
				var existingByFormula = new Dictionary<string, bool>();

				// populate the dictionaries with the existing measures from cache
				var objs = from o in MetadataCache.Instance.GetWrappedCalculatedMeasures(dsdoc.DataSource.MeasureDimensions[0])
						   where o.Object is CalculatedMember
					   select o;
				foreach (var o in objs)
				{
					// The indexer is used rather than Add, so cached wrappers with a repeated key
					// or formula do not throw.
					existingByKey[o.Key] = true;
					existingByFormula[((CalculatedMember)o.Object).Formula.FormulaString] = true;
				}

			// get the current view measures
			var viewmeasures = DatasourceTools.CreateMeasures(view, dsdoc.DataSource);
			// map unique names to measures
			var measuresMap = viewmeasures.ToDictionary(m => m.UniqueName, m => m);

				// get unique measures from the view
				var uniquemeasures = from m in viewmeasures
									 where
									 existingByKey.ContainsKey(m.UniqueName) == false &&
									 existingByFormula.ContainsKey(m.Formula.FormulaString) == false
									 select m;

			// get obsolete measures
				var remove = from o in GetExistingMeasures(view, dsdoc)
							 where measuresMap.ContainsKey(o.Key) == false
							 select o;

				// update new measures, remove obsolete measures
				MetadataCache.Instance.UpdateCalculatedMembers(uniquemeasures);
				// Obsolete means a "@measure"-tagged cache entry whose key is no longer a unique
				// name among the view's measures.
				repoDocument.RemoveWithoutPrompt(from o in remove
											 select o.File);
			}
			finally
			{
				// Runs even when a query, the cache update or a removal throws, so the repository
				// document is never left in an update batch.
				repoDocument.EndUpdate();
			}
		}
	}
}
