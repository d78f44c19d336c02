/*
 * A checkable grid command that switches text wrapping on or off for the dimension a selected
 * range belongs to. The wrap state lives in the grid's TextWrappedColumns dictionary, under a key
 * that DictionaryKey derives from the range. The constructor reads that entry to set the initial
 * check mark. Executing the command flips the check mark, stores the new state under the same key
 * and then refreshes the grid.
 */
using System;

using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Documents;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;

using U = LanveRel.InformationSharing.Resources.WpfTooltulItems;

namespace LanveRel.InformationSharing.UICommands
{
    public class TextWrap : UICheckedCommand
    {
        public TextWrap(GridDocument grid, IMatrixRange range, ICommandHierarchyMember host)
            : base(host, null, null)
        {
            PrismNullArgumentException.VerifyNotNull(range, "range");
            PrismNullArgumentException.VerifyNotNull(grid, "grid");
            this.ExecuteHandler = ExecutionBodyCore;

            this.Grid = grid;
            this.Range = range;
            this.Caption = U.GridLayout_WrapText;
            this.Tooltip = U.GridLayout_WrapTextTooltip;

            // Set value
            bool wrapText;
            // If the dictionary has no entry for this key, IsChecked keeps whatever default the
            // base command gives it.
            if (this.Grid.TextWrappedColumns.TryGetValue(this.DictionaryKey, out wrapText))
                this.IsChecked = wrapText;
        }

        private string DictionaryKey
        {
            get
            {
                // Ranges that are none of the three handled kinds fall through with this empty
                // key.
                string key = string.Empty;

                if (this.Range is MemberRange)
                {
                    // A member range is keyed by its parent dimension, so every member of one
                    // dimension shares a single wrap setting with the dimension itself.
                    key = ((IAssignable)((IMemberExpression)((MemberRange)this.Range).Member).ParentDimension).UniqueID;
                }
                else if (this.Range is DimensionRange)
                {
                    key = ((IAssignable)((DimensionRange)this.Range).Dimensionality).UniqueID;
                }
                else if (this.Range is DimensionFieldRange)
                {
                    key = ((IAssignable)((DimensionFieldRange)this.Range).Dimensionality).UniqueID;
                }

                return key;
            }
        }

        public IMatrixRange Range { get; private set; }

        public GridDocument Grid { get; private set; }

        protected virtual object ExecutionBodyCore(object o)
        {
            // The flip must happen before the write, so that the dictionary receives the new state
            // rather than the old one.
            this.IsChecked = !this.IsChecked;
            this.Grid.TextWrappedColumns[this.DictionaryKey] = this.IsChecked;

            // The refresh runs after the dictionary is updated, so the redrawn grid reads the new
            // wrap value.
            this.Grid.Command<RefreshElementCommand>().Execute();

            return null;
        }
    }
}
