/*
 * Checks TextSearchType on the word "Sales": each type's IsValid result, with case ignored, and
 * the captions GetDisplayString gives.
 */
using Prism;
using Xunit;

namespace LanveRel.IntelliAppServices.Tests
{
    public class TextSearchTests
    {
        // Text selection: a search type matches ignoring case, and each negated type gives the opposite answer.
        [Theory]
        [InlineData(TextSearchType.Contains, "ales", true)]
        [InlineData(TextSearchType.StartsWith, "SAL", true)]
        [InlineData(TextSearchType.EndsWith, "sal", false)]
        [InlineData(TextSearchType.Equals, "sales", true)]
        [InlineData(TextSearchType.NContains, "ales", false)]
        [InlineData(TextSearchType.NotStartsWith, "SAL", false)]
        [InlineData(TextSearchType.NEndsWith, "sal", true)]
        [InlineData(TextSearchType.NotEquals, "sales", false)]
        public void SearchTypesMatchIgnoringCase(TextSearchType type, string term, bool expected)
        {
            // Every case searches within "Sales". "sal" fails EndsWith because the word ends in
            // "les", and so NEndsWith gives true.
            Assert.Equal(expected, type.IsValid(term, "Sales"));
        }

        [Fact]
        public void NegatedNamesShowTheirNegatedCaption()
        {
            // A negated type has its own wording, while a plain type shows its enum name.
            Assert.Equal("Doesn't Start With", TextSearchType.NotStartsWith.GetDisplayString());
            Assert.Equal("Contains", TextSearchType.Contains.GetDisplayString());
        }
    }
}
