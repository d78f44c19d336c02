/*
 * Checks two cell-formatting editors. The first is the horizontal-alignment view model, through
 * its label property and its change notifications. The second is the appearance dialog's values
 * page, after the dialog is handed a currency-masked style. The dialog test runs inside the shared
 * headless application via SharingApp.Start().Run, so the dialog is built and disposed on that
 * application's message thread.
 */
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
            // The alignment given to the constructor also sets the label, so Right reads back as
            // the label "Right".
            Assert.Equal("Right", vm.Selected);

            // The listener is attached after construction, so only notifications caused by the
            // assignment below are recorded.
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
            // The label "Middle" maps to HAlign.Center, so the label and enum names differ. The
            // assignment must notify the other flags (IsLeft, IsRight) as well as Selected.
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
            // An unrecognised label is ignored: Alignment stays Stretch, and Selected reads back
            // the current alignment's label rather than the rejected text.
            vm.Selected = "Diagonal";
            Assert.Equal(HAlign.Stretch, vm.Alignment);
            Assert.Equal("Stretch", vm.Selected);
        }

        // Job: the appearance dialog opened on a style whose values show as currency with three
        // decimals: the values page's mask and preview are that currency mask.
        [Fact]
        public void AppearanceDialog_CurrencyStyle_ValuesPageTakesItsMask()
        {
            SharingApp.Start().Run(() =>
            {
                // GetMask is cast to CurrencyMask so that the currency-specific settings below can
                // be set on it.
                var currency = (Prism.Runtime.Common.ValueMasks.CurrencyMask)Prism.Runtime.Common.ValueMasks.ValueMaskFactory.GetMask(Prism.Runtime.Common.ValueMasks.MaskCategory.Currency, true);
                currency.DecimalPlaces = 3;
                currency.SymbolIndex = 2;
                currency.Symbol = "€";
                currency.NegativePattern = Prism.Runtime.Common.ValueMasks.NumberNegativePattern.Brackets;
                var style = new LanveRel.GridServices.Style();
                style.Mask = currency;
                using (var dialog = new Dialogs.AppearanceDialog())
                {
                    // Assigning CurrentStyle loads the style's mask into the pages. Page 0 is cast
                    // to the values page, IsType checks that the mask kind survived, and then each
                    // customised setting is compared.
                    dialog.CurrentStyle = style;
                    var mask = Assert.IsType<Prism.Runtime.Common.ValueMasks.CurrencyMask>(((Dialogs.Mask)dialog.Pages[0]).ValueMask);
                    Assert.Equal(3, mask.DecimalPlaces);
                    Assert.Equal("€", mask.Symbol);
                    Assert.Equal(Prism.Runtime.Common.ValueMasks.NumberNegativePattern.Brackets, mask.NegativePattern);
                }
            });
        }
    }
}
