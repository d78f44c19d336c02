/*
 * Declares a short-backed flags enum of editor kinds, plus two host contracts: one exposes a
 * parent data-source consumer, the other a query thread, slicer document and color scheme.
 */
namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition
{
    /// <summary>
    /// Each value is its own single bit, so kinds combine with bitwise OR and test by masking; None
    /// is zero, and 0x4000 is the last bit that still fits a positive short.
    /// </summary>
    [System.Flags]
    public enum EditorTypes : short
    {
        None = 0x000,
        From = 0x001,
        RestrictToLevels = 0x002,
        By = 0x004,
        Filter = 0x008,
        Count = 0x010,
        Percentile = 0x020,
        Members = 0x040,
        Levels = 0x080,
        MultipleInput = 0x100,
        String = 0x200,
        Measure = 0x400,
        MultiLevelInput = 0x800,
        Numeric = 0x1000,
        GenericList = 0x2000,
        Exception = 0x4000
    }
    public interface IDatasourceConsumerElement
    {
        LanveRel.InformationSourceManager.IDatasourceConsumer ParentDataSourceConsumer { get; }
    }

    public interface ISlicerEditorsHost
    {
        LanveRel.IntelliAppServices.Query.QueryThread QueryThread { get; }
        LanveRel.InformationSharing.Documents.Slicers.SlicerDocument SlicerDocument { get; }
        DimensionColorMapper.ColorScheme Scheme { get; }
    }

}
