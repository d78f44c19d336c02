using System.Threading;
using LanveRel.InformationSharing.Actions;
using LanveRel.IntelliAppServices.Parameters;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // Widget actions: "browse to URL" builds its address from the URL structure parameter and
    // answers with an error result when there is nothing to browse to or the structure is bad.
    public class BrowseToActionTests
    {
        private static readonly Environment Env = new Environment(new SynchronizationContext(), Thread.CurrentThread);

        private static IntelliAppServices.Actions.ActionResult Run(string url)
        {
            var action = new BrowseToAction(Env);
            if (url != null)
                action.Parameters[BrowseToAction._ParameterName_URL].Assign(new IntelliValue(Env, IntelliValueType.String, url));
            return action.Execute();
        }

        [Fact]
        public void MissingOrBlankUrl_AndUnmatchedPlaceholder_GiveErrors()
        {
            var none = Run(null);
            Assert.False(none.SuccessfullyExecuted);
            Assert.Equal("no url value", none.Result.ValueAsString);

            var blank = Run("   ");
            Assert.False(blank.SuccessfullyExecuted);
            Assert.Equal("empty url", blank.Result.ValueAsString);

            // "{1}" has no argument (no input widget), so formatting fails before any browsing.
            var bad = Run("example.com/?q={1}");
            Assert.False(bad.SuccessfullyExecuted);
            Assert.Equal(IntelliValueType.Error, bad.Result.ValueType);
        }
    }
}
