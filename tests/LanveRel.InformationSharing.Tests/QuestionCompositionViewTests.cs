using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Runtime.Common.DragAndDrop;
using Xunit;
using static LanveRel.InformationSharing.Tests.ViewsTests;

namespace LanveRel.InformationSharing.Tests
{
    public class QuestionCompositionViewTests
    {
        // Job: a members list paints each member in the font of its data-bound style (ListMemberItem);
        // a style that names only a family, or only a text style, takes the rest from the list's font.
        [Fact]
        public void DataBoundFont_TakesMissingSizeAndFamilyFromListFont()
        {
            var listFont = new Font("DejaVu Sans", 11f);

            var family = new DataBoundStyle();
            family.SetValue(StyleProperties.FontFamilyNameProperty, "DejaVu Serif");
            var font = family.TryGetFont(listFont);
            Assert.Equal("DejaVu Serif", font.Name);
            Assert.Equal(11f, font.Size);

            var bold = new DataBoundStyle();
            bold.SetValue(StyleProperties.TextStyleProperty, TextStyle.Bold);
            font = bold.TryGetFont(listFont);
            Assert.Equal("DejaVu Sans", font.Name);
            Assert.Equal(11f, font.Size);
            Assert.True(font.Bold);
        }

        // Job: a slicer of another dimension dragged onto the members summary of a measured value
        // (the scope of the By editor's measure, in the filter view opened by Filter... on a
        // pivot's header, a top ranking picked) is listed there; one without a caption is listed
        // as itself, not as a member list, and keeps no caption once the drag leaves.
        [Fact]
        public void MemberSummery_DraggedSlicerWithoutCaption_IsListed()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                DataViewJobTests.Select(pivot, "East");
                var dragged = DescendantsSlicer.Create(dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Product").Levels[0]);
                dragged.Caption = null;
                bool allowed = false, assigned = false;
                Drive(view =>
                {
                    var slicer = Find<Views.SlicerView.SlicerView>(view, "oSlicerView");
                    var picker = Find<Views.SlicerView.SlicerPicker>(slicer, "oSlicerPicker");
                    var top = Find<TextualListItem>(picker, "_topRanking");
                    picker.GetType().GetMethod("oCombo_SelectionChanged", DataViewJobTests.Private).Invoke(picker, new object[] { null,
                        new SIComboSelectionChangedEventArgs(new[] { new SIComboContainerItem(top.Text, null, top.Tag, 1) }) });
                    var summery = slicer.GetEditor("By").Children.OfType<MeasuredValueSummeryElement>().Single().Children.OfType<MemberSummery>().Single();
                    allowed = summery.AllowDrop(new DragData(dragged), Point.Empty);
                    summery.DragEnter(new DragData(dragged));
                    assigned = summery.IsAssigned;
                    summery.DragLeave();
                    Find<Button>(view, "oCancelButton").PerformClick();
                });
                pivot.CreateContextCommand(ApplySetFilterCommand.Key).Execute();
                Check();
                Assert.True(allowed);
                Assert.True(assigned);
                Assert.Null(dragged.Caption);
            });
        }
    }
}
