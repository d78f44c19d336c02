namespace Prism.Service.Migration
{
  using LanveRel.GridServices;
  using LanveRel.InformationSharing.Documents;
  using Dundas.Charting.WinControl.Interface;
  using LanveRel.Visualization;
  using LanveRel.GridServices.Formatting;
  using Prism.Runtime.Base.Properties;

  using ItemSymbol = Prism.Runtime.Common.ItemSymbol;
  using ItemSymbolCollection = Prism.Runtime.Common.ItemSymbolCollection;
  using QC = Prism.Libraries.QuestionComposition;
  using DundasFillTexture = Dundas.Charting.WinControl.FillTexture;
  using FormattingHelper = LanveRel.Visualization.FormattingHelper;
  using GridColumn = LanveRel.GridServices.CrossTab.GridColumn;
  using DUID = Prism.Runtime.Common.DUID;
  using ChartRegionCollection = LanveRel.Visualization.ChartRegionCollection;
  using TickMark = Dundas.Charting.WinControl.TickMark;
  using MapLabel = Dundas.Charting.WinControl.MapLabel;
  using MapNegative = Dundas.Charting.WinControl.MapNegative;

  /// <summary>
  /// Contains static methods to map Prism Desktop chart formatting options to Web formatting options.
  /// </summary>
  public static partial class ChartFormattingMapper
  {

    /// <summary>
    /// Maps Desktop conditional rules to Web conditional rules
    /// </summary>
    /// <param name="rules">Conditional rules to map</param>
    /// <param name="chart">Chart where the rules will be applied.</param>
    public static void MapConditionalRules(ConditionalRuleAdapter rules, Chart chart)
    {
      // Dummy method to mantein legacy code due to Migration compilation problems

    }

    /// <summary>
    /// Leaves the chart unchanged; no generic grid format settings are carried over to the web
    /// chart.
    /// </summary>
    public static void ApplyGenericSettingsTo(ChartDocument chart, AnyBox<LanveRel.GridServices.CrossTab.FormatSettings> formatSettings)
    {
    }

    /// <summary>
    /// Leaves the chart unchanged, so legacy format info passed here has no effect on the migrated
    /// chart.
    /// </summary>
    public static void ApplyLegacyFormatInfoTo(ChartDocument chart, AnyBox<LegacyFormatInfo> formatInfo)
    {
    }
  }
}
