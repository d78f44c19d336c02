using System.Collections.Generic;
using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSourceManager.DataFormatting;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class FormattingTests
    {
        // Job: cell formatting — the alignment editor maps its labels to the alignment and refreshes every flag.
        [Fact]
        public void HorizontalAlignment_MapsLabelsAndRaisesAllFlags()
        {
            var vm = new HorizontalAlignmentVM(HAlign.Right);
            Assert.Equal("Right", vm.Selected);

            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            vm.Selected = "Middle";

            Assert.Equal(HAlign.Center, vm.Alignment);
            Assert.True(vm.IsCenter);
            Assert.Contains("IsLeft", raised);
            Assert.Contains("IsRight", raised);
            Assert.Contains("Selected", raised);
        }

        [Fact]
        public void HorizontalAlignment_UnknownLabelKeepsAlignment()
        {
            var vm = new HorizontalAlignmentVM(HAlign.Stretch);
            vm.Selected = "Diagonal";
            Assert.Equal(HAlign.Stretch, vm.Alignment);
            Assert.Equal("Stretch", vm.Selected);
        }
    }
}
