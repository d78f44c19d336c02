using System;
using LanveRel.Abacus.UI;
using Xunit;

namespace LanveRel.Abacus.UI.Tests
{
    public class AbacusToolsTests
    {
        // Job: error messages - a bad value stored into a typed column is explained with its
        // value, column and expected type; other errors keep their own text; an unimplemented
        // server operation counts as an unsupported contract.
        [Fact]
        public void KnownErrorMessages()
        {
            var bad = new ArgumentException("Input string was not in a correct format.Couldn't store <abc> in Price Column. Expected type is Int32.");
            string message = AbacusTools.GetKnownErrorMessage(bad, null);
            Assert.Equal(string.Format(LanveRel.Abacus.UI.Resources.Localized.Browser.ErrorMessaage_Argument_BodyWithExMssg, "abc", "Price", "Int32"), message);
            // Without '<' and '>' the value falls back to "Unknown".
            var noValue = new ArgumentException("Input string was not in a correct format.Couldn't store <x in Price Column. Expected type is Int32.");
            Assert.Equal(string.Format(LanveRel.Abacus.UI.Resources.Localized.Browser.ErrorMessaage_Argument_BodyWithExMssg, "Unknown", "Price", "Int32"), AbacusTools.GetKnownErrorMessage(noValue, null));

            Assert.Equal("plain", AbacusTools.GetKnownErrorMessage(new InvalidOperationException("plain"), null));
            Assert.True(AbacusTools.IsUnsupportedServerContract(new NotImplementedException()));
            Assert.False(AbacusTools.IsUnsupportedServerContract(new TimeoutException()));
        }
    }
}
