/*
 * Exposes a column's expression, its connected columns and a set of visibility flags to the
 * tooltip templates shown over column headers. Every member reads either the Column set once in
 * the constructor or a FlagsService setting, so values reflect the model at the moment they are
 * read. No property here raises change notifications. Merged columns are handled separately
 * throughout: they never show an expression panel, a drag tip, an original name or an original
 * type, and they list their member columns instead of their connections.
 */
using System.Collections.Generic;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    /// <summary>
    /// View model used by the templates that are marked as tooltips for column headers.
    /// </summary>
    public class vmColumnTooltip : BindableObject
    {
        #region Constructors

        internal vmColumnTooltip (Column column) : base (column)
        {
            PrismNullArgumentException.VerifyNotNull (column, "column");
            Column = column;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// gets the column model.
        /// </summary>
        public Column Column { get; private set; }

        public string Expression
        {
            get
            {
                // The guard ensures the transformation list is non-empty and its first entry is
                // not empty before indexing; otherwise an empty string is returned.
                if (!IsExpressionVisible)
                    return string.Empty;

                return Column.Transformations[0].Expression;
            }
        }

        public IEnumerable<Column> ConnectedColumns
        {
            get
            {
                // A merged column lists the columns it combines; any other column lists its own
                // connections.
                if (Column is MergedColumn)
                    return ((MergedColumn)Column).Columns;
                return Column.ConnectedColumns;
            }
        }

        public bool IsExpressionErrorVisible
        {
            // Short-circuit order matters here: an invalid custom column shows the error without
            // reading any transformation, while a valid custom column shows it only when its first
            // transformation still holds the default expression.
            get { return Column.IsCustom && (!Column.IsValid || Column.Transformations[0].IsDefaultExpression); }
        }
        
        public bool IsExpressionVisible
        {
            get { return IsExpressionPanelVisible && !Column.Transformations.IsEmpty && !Column.Transformations[0].IsEmpty; }
        }

        public bool IsExpressionPanelVisible
        {
            get { return Column.IsCustom && !(Column is MergedColumn); }
        }

        public bool IsMerged
        {
            get { return Column.IsConnected; }
        }

        public bool IsHiddenTipVisible
        {
            get { return !Column.IsVisible; }
        }

        public bool IsConnectedColumnsVisible
        {
            get { return (Column is MergedColumn) || Column.IsNestedInMerged; }
        }

        public bool IsEditExpressionTipVisible
        {
            // Always false, so templates bound to it never show the edit-expression tip.
            get { return false; }
        }

        public bool IsRightClickTipVisible
        {
            get { return FlagsService.Get ("AbacusUI_showEditColumnTip", true); }
        }

        public bool IsTipsVisible
        {
            // True when any of the three tips shows, so the tip area collapses only when all three
            // are hidden.
            get { return IsRightClickTipVisible || IsHiddenTipVisible || IsDragTipVisible; }
        }

        public bool IsDragTipVisible
        {
            get { return Column.IsVisible && !(Column is MergedColumn) && FlagsService.Get ("AbacusUI_showDragTip", true); }
        }

        public bool IsHasDuplicationsVisible
        {
            get
            {
                // HasDuplications is nullable; when it is null, both this property and
                // IsNoDuplicationsVisible return false, so neither indicator shows until the value
                // is known.
                if (Column.HasDuplications != null)
                    return Column.HasDuplications.Value;
                return false;
            }
        }

        public bool IsNoDuplicationsVisible
        {
            get
            {
                if (Column.HasDuplications != null)
                    return !Column.HasDuplications.Value;
                return false;
            }
        }

        public bool IsOriginalTypeVisible
        {
            get
            {
                if (Column.IsCustom || Column is MergedColumn)
                    return false;
                // Compares normalized type groups rather than the raw types, so the original type
                // is shown only when the column's type has moved to a different group.
                return TableSchemaDifferencesHandler.GetNormalizedTypeGroup (Column.OriginDataType) != TableSchemaDifferencesHandler.GetNormalizedTypeGroup (Column.DataType);
            }
        }

        public bool IsOriginalNameVisible
        {
            get
            {
                if (Column.IsCustom || Column is MergedColumn)
                    return false;
                // Both names are trimmed and compared case-insensitively, so an original name "
                // price" against "Price" counts as unchanged and is not shown.
                return !Column.OriginalName.Trim ()
                              .Equals (Column.Name.Trim (), System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsCustom
        {
            get { return Column.IsCustom; }
        }

        public string ConnectedColumnsTitle
        {
            get
            {
                if (Column is MergedColumn)
                    return Resources.Localized.Diagram.ColumnTooltip_MergedColumnConnectionsTitle;
                return Resources.Localized.Diagram.ColumnTooltip_ConnectionsTitle;
            }
        }
        #endregion
    }
}
