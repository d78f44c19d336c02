/*
 * Resolves a data mark's value from the scope container of the nearest enclosing host. The
 * expression is a semicolon-separated list of dimension captions, and each caption is mapped to
 * the container's set for that dimension; an empty expression takes all of the container's sets
 * instead. TryResolveSourceValue first calls TryResolveScopeContainer and returns null when no
 * container is found or when no set is collected.
 */
using System;
using System.Linq;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.IntelliAppServices.Data.DataMarks
{
	public class GlobalScopeDataMark : DataMark
	{
		internal GlobalScopeDataMark(DataPanelItem hostingItem, AssignablesPlaceholder underlyingPlaceholder, string expression)
			: base(hostingItem, underlyingPlaceholder, expression)
		{
		}

		/// <summary>
		/// Succeeds only when a scope container host is found above Host.Host and that host exposes
		/// a non-null ScopeContainer; otherwise the out value is null.
		/// </summary>
		public bool TryResolveScopeContainer(out ScopeContainer scopeContainer)
		{
			var host = ScopeContainer.GetFirstScopeContainerHost(Host.Host);
			scopeContainer = null;
			if (host != null)
			{
				scopeContainer = host.ScopeContainer;
			}
			return scopeContainer != null;
		}

		protected override IntelliValue TryResolveSourceValue()
		{
			ScopeContainer scopeContainer;
			if (!TryResolveScopeContainer(out scopeContainer))
			{
				return null;
			}
			var scopeCollection = new SetCollection();
			if (Expression.Length > 0)
			{
				Set set = null;
				IDimension target = null;
				// Captions are split on ';' without trimming, so "Region; Year" looks up " Year"
				// with its leading space. Captions that match no dimension, and dimensions that
				// have no set, are skipped.
				foreach (var dimensionCaption in this.Expression.Split(';'))
				{
					// The caption "measures", compared case-insensitively, maps to the first
					// measure dimension instead of being looked up by caption.
					if (dimensionCaption.Equals("measures", StringComparison.OrdinalIgnoreCase))
					{
						target = Host.Datasource.DataSource.MeasureDimensions[0];
					}
					else
					{
						target = Host.Datasource.DataSource.Dimensions.FirstOrDefault(d => d.Caption.Equals(dimensionCaption, StringComparison.OrdinalIgnoreCase));
					}
					if (target != null)
					{
						set = scopeContainer.GetSetBy(target);
						if (set != null)
						{
							scopeCollection.Add(set);
						}
					}
				}
			}
			else
			{
				scopeCollection.Add(scopeContainer.Sets);
			}
			IntelliValue intliValue = null;
			if (!scopeCollection.IsEmpty)
			{
				intliValue = new IntelliValue(Host.Host.GetEnvironment(), IntelliValueType.Set, scopeCollection);
			}
			return intliValue;
		}
	}
}
