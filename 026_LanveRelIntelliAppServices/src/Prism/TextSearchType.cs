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
        NotEquals = NEquals
    }
}
