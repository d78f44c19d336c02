/*
 * Describes a measure item for output: CreateFrom picks the measure's default aggregation, and
 * CopyTo writes it as an integer under aggType, followed by any sort block from the base class.
 */
namespace LanveRel.IntelliAppServices.Data
{
  using LanveRel.IntelliAppServices.Data.Panels.Items;
  using LanveRel.IntelliAppServices.Data.Panels;
  using LanveRel.IntelliAppServices.Tools;
  using Prism.Libraries.QuestionComposition.Data;
  using System.Dynamic;

  public class MeasureItemMetadata : DataItemMetadata<MeasureItem>
  {
    #region properties
    public AggregationTypes AggregationType { get; private set; }
    #endregion
    #region methods
    #region overrides
    public override void CopyTo(obj d)
    {
      if (d == null)
        return;
      d["aggType"] = (int)this.AggregationType;
      var sortInfo = GetSortInfo();
      // The sort key is left out entirely when neither this item nor a sibling has a usable sort.
      if (sortInfo!=null)
        d["sort"] = sortInfo;
    }
    #endregion
    #region static
    public static MeasureItemMetadata CreateFrom(MeasureItem item)
    {
      var mitem = new MeasureItemMetadata(item);
      var agg = LanveRel.InformationSourceManager.Tools.CMTools.GetDefaultAggregationType(item.Measure);
      // A default Count aggregation is stored as Sum instead.
      if (agg == AggregationTypes.Count)
        agg = AggregationTypes.Sum;
      mitem.AggregationType = agg;
      return mitem;
    }
    #endregion
    #endregion
    #region constructors
    public MeasureItemMetadata(MeasureItem mitem) : base(mitem) { }
    #endregion
  }
}
