namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
    /// <summary>
    /// Names of the parameters of a MemberSlicer.
    /// </summary>
    public static class MemberSlicerParameterInfo
    {
        /// <summary>
        /// The selected members (and measures) of the slicer's dimension.
        /// </summary>
        public const string Selection = "Members Of The Same Dimension";
    }
}
