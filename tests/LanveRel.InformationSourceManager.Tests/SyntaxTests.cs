/*
 * Checks the UAL function and calculation catalogues. It covers the shared Functions instance,
 * lookup by name in any case, subsets by type group and return type, and a Calculations catalogue
 * built from a list of names.
 */
using LanveRel.InformationSourceManager.Expressions.Syntax;
using Xunit;

namespace LanveRel.InformationSourceManager.Tests
{
    public class SyntaxTests
    {
        // Job: UAL expression syntax - the function and calculation catalogues editors offer.
        [Fact]
        public void FunctionCatalogue_LookupAndGroups()
        {
            Functions all = Functions.Instance;
            Assert.Same(all, Functions.Instance);
            Assert.True(all.Exists("round"));
            Assert.Equal(ReturnType.Number, all["ROUND"].ReturnType);
            Assert.Equal(2, all["ROUND"].Parameters.Count);

            Functions conditional = all[TypeGroup.Conditional];
            Assert.True(conditional.Exists("IIF"));
            Assert.False(conditional.Exists("ABS"));
            Assert.Equal(2, all[ReturnType.Text].Count);
        }

        [Fact]
        public void Catalogues_DiscardNamesAndGenericFilter()
        {
            // Lookup ignores case, so dropping "sum" removes SUM. The unknown "nosuch" removes
            // nothing, which leaves the count one below the full catalogue.
            var calcs = new Calculations(new System.Collections.Generic.List<string> { "sum", "nosuch" });
            Assert.False(calcs.Exists("SUM"));
            Assert.Equal(Calculations.Instance.Count - 1, calcs.Count);
            // Generic matches every type, so the same catalogue comes back
            Assert.Same(calcs, calcs[ReturnType.Generic]);
        }
    }
}
