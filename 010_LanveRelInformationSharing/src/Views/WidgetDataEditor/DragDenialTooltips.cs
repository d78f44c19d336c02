using System.Text;
using Prism.Runtime.Common.Controls;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Common.Tooltips
{
    /// <summary>
    /// Base of the tooltips shown while something that cannot be dropped is dragged over a data
    /// editor tree (DLETree shows them with the drag-denial delay). The header says why the drop is
    /// refused and the body gives the detail.
    /// </summary>
    public class DragDenialTooltip : DragSupportedTooltip
    {
        protected void SetText(string header, string body)
        {
            StringBuilder builder = new StringBuilder();
            AppendHeaderStart(builder);
            builder.Append(header);
            AppendHeaderEnd(builder);
            AppendNewLine(builder);
            AppendNewLine(builder);
            AppendBodyStart(builder);
            AppendText(builder, body);
            AppendBodyEnd(builder);
            BodyText = builder.ToString();
        }

        protected static string Caption(IDimension dimension)
        {
            return dimension == null ? string.Empty : ReplaceIllegalChars(dimension.Caption);
        }
    }

    /// <summary>The dragged object is neither a set nor a member.</summary>
    public class UnsupportedDragTooltip : DragDenialTooltip
    {
        public UnsupportedDragTooltip()
        {
            SetText("Cannot drop here", "Only sets and members can be dropped here.");
        }
    }

    /// <summary>The dragged data comes from another data source than the one the widget uses.</summary>
    public class UnexpctedDatasourceDragTooltip : DragDenialTooltip
    {
        public UnexpctedDatasourceDragTooltip(DataSourceDocument expected, DataSourceDocument dragged)
        {
            SetText("Different data source",
                "The widget uses " + (expected == null ? string.Empty : ReplaceIllegalChars(expected.Caption)) +
                ", the dragged data comes from " + (dragged == null ? string.Empty : ReplaceIllegalChars(dragged.Caption)) + ".");
        }
    }

    /// <summary>The panel holds a single dimensionality and the dragged data has another one.</summary>
    public class SingleDimensionalityDefinedTooltip : DragDenialTooltip
    {
        public SingleDimensionalityDefinedTooltip(string destination, DimensionTypes expected, IDimension dragged)
        {
            SetText("Cannot drop on " + destination,
                destination + " accepts " + expected + " dimensions only; " + Caption(dragged) + " is " + (dragged == null ? string.Empty : dragged.DimensionType.ToString()) + ".");
        }

        public SingleDimensionalityDefinedTooltip(string destination, IDimension expected, IDimension dragged)
        {
            SetText("Cannot drop on " + destination,
                destination + " accepts " + Caption(expected) + " only; the dragged data belongs to " + Caption(dragged) + ".");
        }
    }

    /// <summary>The dragged set holds no members.</summary>
    public class ExpectingMembersTooltip : DragDenialTooltip
    {
        public ExpectingMembersTooltip(Set set)
        {
            SetText("No members", (set == null ? string.Empty : ReplaceIllegalChars(set.Caption)) + " holds no members to drop.");
        }
    }

    /// <summary>The panel takes a single measure and several were dragged.</summary>
    public class SingleMeasureDefinedTooltip : DragDenialTooltip
    {
        public SingleMeasureDefinedTooltip(string destination)
        {
            SetText("Cannot drop on " + destination, destination + " accepts a single measure only.");
        }
    }

    /// <summary>
    /// The target needs a time dimension. The date combo reuses one instance and swaps its
    /// Dimension, so the text follows the dimension.
    /// </summary>
    public class ExpectingTimeDimensionTooltip : DragDenialTooltip
    {
        private IDimension _dimension;

        public ExpectingTimeDimensionTooltip(IDimension dimension)
        {
            Dimension = dimension;
        }

        public IDimension Dimension
        {
            get { return _dimension; }
            set
            {
                _dimension = value;
                SetText(Header, Caption(value) + " " + Body);
            }
        }

        protected virtual string Header { get { return "Time dimension expected"; } }

        protected virtual string Body { get { return "is not a time dimension."; } }
    }

    /// <summary>The target needs a time dimension that reaches down to days.</summary>
    public class ExpectingTimeDimensionWithDayLevelTooltip : ExpectingTimeDimensionTooltip
    {
        public ExpectingTimeDimensionWithDayLevelTooltip(IDimension dimension) : base(dimension) { }

        protected override string Header { get { return "Time dimension with days expected"; } }

        protected override string Body { get { return "has no day level."; } }
    }

    /// <summary>The target needs a textual (non time) dimension.</summary>
    public class ExpectingTextualDimensionTooltip : DragDenialTooltip
    {
        public ExpectingTextualDimensionTooltip(IDimension dimension)
        {
            SetText("Textual dimension expected", Caption(dimension) + " is not a textual dimension.");
        }
    }

    /// <summary>The dimensionality is already used by another panel of the widget.</summary>
    public class DimensionalityAlreadyDefinedTooltip : DragDenialTooltip
    {
        public DimensionalityAlreadyDefinedTooltip(IDimension dimension)
        {
            SetText("Already defined", Caption(dimension) + " is already used by this widget.");
        }
    }
}
