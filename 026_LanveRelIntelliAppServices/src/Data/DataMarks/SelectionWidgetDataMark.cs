/*
 * Resolves a data mark to a selection widget and reads that widget's current value. The mark's
 * Expression either names a sibling widget by title or, when it equals "self", points at the
 * widget at Host.Host. TryResolveSourceValue goes through TryResolveWidget and yields null when no
 * widget matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data.DataMarks
{
    public class SelectionWidgetDataMark : DataMark
    {
        internal SelectionWidgetDataMark(DataPanelItem hostingItem, AssignablesPlaceholder underlyingPlaceholder, string expression)
            : base(hostingItem, underlyingPlaceholder, expression)
        {

        }

        /// <summary>
        /// Compared ignoring case, so "Self" or "SELF" also select Host.Host.
        /// </summary>
        public bool IsSelf{ get{return this.Expression.Equals(DataMarksDefinition.Self, StringComparison.OrdinalIgnoreCase);}}

        public static ISelectionWidget GetWidget(IEnumerable<IWidget> siblings, string name)
        {
            // Widgets not implementing ISelectionWidget are skipped, titles match ignoring case,
            // and the first match wins.
            return siblings.OfType<ISelectionWidget>().Where(w => w.Title.Equals(name, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }
       
        public bool IsDataMarkInput(ISelectionWidget selectionWidget)
        {
            if (selectionWidget == null)
            {
                return false;
            }

            // Example: expression "self" with the widget being Host.Host gives true; expression
            // "Place" with a widget titled "place" gives true through the title test below.
            if (object.ReferenceEquals(selectionWidget, this.Host.Host) && this.IsSelf)
            {
                return true;
            }
            return selectionWidget.Title.Equals(this.Expression, StringComparison.OrdinalIgnoreCase);
        }
        
        public ISelectionWidget TryResolveWidget()
        {
            ISelectionWidget o = null;
            if (IsSelf)
            {
                o = this.Host.Host;
            }
            else
            {
                o = SelectionWidgetDataMark.GetWidget(this.Host.Siblings, this.Expression);
            }

            return o;
        }

        protected override IntelliValue TryResolveSourceValue()
        {
            ISelectionWidget widget = this.TryResolveWidget();
            if (widget == null)
            {
                return null;
            }
            // A null widget means nothing matched, so no source value is available.
            return widget.CurrentValue;
        }
    }
}
