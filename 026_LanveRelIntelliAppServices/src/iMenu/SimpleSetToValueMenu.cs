/*
 * Builds a context menu that turns a set into a single value in one of two ways: by picking an
 * aggregation, or by picking a measure that the set scopes as background. Both paths end by
 * passing a CalculatedMember to the supplied handler. Aggregation entries report through
 * AggregationSelected, which forwards the member unchanged. Measure entries report through
 * MeasureSelected, which first combines the set and the chosen measure through
 * CMTools.CreateMeasuredValueCM. The set's ParentDataSource is resolved through the information
 * source manager, and the result feeds both the measure list and the tooltip examples.
 */
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using System;
using System.Collections.Generic;

namespace LanveRel.IntelliAppServices.iMenu {

    public class SimpleSetToValueMenu : PrismCustomContextMenuItems {
        private Set _set;
        private CMHandler _resultHandler;

        public SimpleSetToValueMenu(Set set, Prism.Runtime.AES.Host.Environment env, IEnumerable<string> siblings, CMHandler resultHandler)
            : base("EM", "EM") {

            PrismNullArgumentException.VerifyNotNull(set, "set");
            PrismNullArgumentException.VerifyNotNull(set.Dimensionality, "set.Dimensionality");
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _set = set;
            // The handler is not checked and may be null; in that case both callbacks drop their
            // result.
            _resultHandler = resultHandler;

            var aggregationMessage = "Select <b>Aggregation</b> to apply:";
            var backgroundMessage = "Or apply as <b>Background</b> on:";

            var manager = InformationSourceManagerDocument.GetManager();
            var dataSource = manager.GetDataSource(set.ParentDataSource);

            // Aggregations
            {
                var collection = iMenu.Items.Actions.AggregateItem.CreateItems(set, env, siblings, AggregationSelected, aggregationMessage);
                this.Add(collection);

                (this.FirstItem as PrismLabelItem).IsPrismStyle = true;
                this.FirstItem.Tooltip = "<div width=\"450\"><br></br><b>" + _set.Caption + " can be aggregated with common Aggregation functions.</b><br></br>"
                            + "<br></br>For example if you want to see the <i><b>Count</b></i> of members in "
                            + "<i><b>" + _set.Caption + "</b></i>.<br></br><br></br></div>";
            }

            // Measures
            {
                // This label heads the second section, so LastItem refers to it until the next
                // Add.
                this.Add(new PrismLabelItem(backgroundMessage));

                (this.LastItem as PrismLabelItem).IsPrismStyle = true;
                // The example measure in this text is the default member of the data source's
                // measures dimension, and it is named twice.
                this.LastItem.Tooltip = "<div width=\"450\"><br></br><b>" + _set.Caption + " can be used to scope a Measure.</b><br></br>"
                    + "<br></br>It could be very handy, for example if you want to see the <i><b>"
                    + DataSourceDocument.GetMeasuresDimension(dataSource).DefaultMember.Caption + "</b></i> for <i><b>" + _set.Caption + "</b></i>.<br></br><br></br>"
                    + "To accomplish that simply expand the <i>Available Measures</i> item and click the <i><b>"
                    + DataSourceDocument.GetMeasuresDimension(dataSource).DefaultMember.Caption + "</b></i> measure.<br></br><br></br>"
                    + "note: the same goes for <b>Custom Measures</b> such as Profit, Growth, Differece, etc'...</div>";

                this.Add(new PrismContextMenuItem("Available Measures"));
                this.LastItem.Items.Add(
                    iMenu.Items.Metadata.MemberItem.CreateSimpleMeasureItems(env, dataSource, MeasureSelected));
                // If no measures are found, the submenu stays visible but disabled, with the
                // caption "Available Measures (None Found)".
                if (this.LastItem.Items.IsEmpty) {
                    this.LastItem.Caption += " (None Found)";
                    this.LastItem.Enabled = false;
                }
            }
        }

        void AggregationSelected(CalculatedMember cmember) {
            if (_resultHandler != null)
                _resultHandler(cmember);
        }

        void MeasureSelected(IMember member) {

            CalculatedMember calculatedMember = null;
            // CreateMeasuredValueCM takes a list of assignables, so the single set is wrapped in a
            // one-element list.
            var asgnbls = new List<IAssignable>(1);
            asgnbls.Add(_set);

            // IMeasure is tested first, so a member that is also a CalculatedMember takes the
            // measure overload. A null member skips all branches and the handler receives null.
            // Any other type throws.
            if (member is IMeasure) calculatedMember = CMTools.CreateMeasuredValueCM(asgnbls, (IMeasure)member, member.ParentDimension);
            else if ((member as CalculatedMember) != null) calculatedMember = CMTools.CreateMeasuredValueCM(asgnbls, (CalculatedMember)member, member.ParentDimension);
            else if (member != null) throw new NotImplementedException("Unsupported IMember type: " + member.ToString());

            if (_resultHandler != null) _resultHandler(calculatedMember);
        }
    }
}
