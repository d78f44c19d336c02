namespace Prism
{
    /// <summary>
    /// Each N-prefixed value is the negated form of the value before it.
    /// </summary>
    public enum TextSearchType
    {
        Contains,
        NContains,
        StartsWith,
        NStartWith,
        EndsWith,
        NEndsWith,
        Equals,
        NEquals,
        NotContains = NContains,
        NotStartsWith = NStartWith,
        NotEndsWith = NEndsWith,
        NotEquals = NEquals,
        // 010 text search widget: each kind combined with And (the kinds above) or with Or.
        ContainsAnd = Contains,
        BeginsWithAnd = StartsWith,
        EndsWithAnd = EndsWith,
        ExactlyMatchesAnd = Equals,
        ContainsOr = 8,
        BeginsWithOr = 9,
        EndsWithOr = 10,
        ExactlyMatchesOr = 11
    }
}
