/*
 * Builds dynamic option objects for a chart axis's labels and title from a Dundas axis, using
 * ObjectFactory. Label options carry font and color, plus an optional format, step and rotation;
 * title options carry the text, font and any alignment other than center.
 */
namespace Prism.Service.Migration
{
    using System.Dynamic;
    using Dundas.Charting.WinControl;
    using LanveRel.InformationSharing.Views;

    using LanveRel.InformationSharing.CanvasViews.Sheet;

using LanveRel.InformationSharing.Documents;

public static partial class ChartFormattingMapper
{
    private static object ConvertAxisLabels(LanveRel.InformationSharing.Documents.ChartDocument desktopDoc, Dundas.Charting.WinControl.Axis axis)
    {
        // Disabled labels return an object holding only enabled=false, so font and format
        // conversion are skipped.
        if (!axis.LabelStyle.Enabled)
        {
            dynamic noLabelsFactory = new ObjectFactory();
            return noLabelsFactory.labels(new { enabled = false });
        }

        dynamic factory = new ObjectFactory();
        dynamic labels = factory.labels(new { labels = ConvertLabel(axis.LabelStyle.Font, axis.LabelStyle.FontColor), enabled = true });
        var format = ConvertAxisFormat(desktopDoc, axis);
        if (format != null)
        {
            labels.format = format;
        }
        // Step is set only on X axes with a positive, non-NaN interval; an interval of NaN or 0
        // leaves step unset.
        if (!double.IsNaN(axis.LabelStyle.Interval) && axis.LabelStyle.Interval > 0 && axis.IsX())
        {
            labels.step = axis.LabelStyle.Interval;
        }

        // An angle of 0 leaves rotation unset.
        if (axis.LabelStyle.FontAngle != 0)
        {
            labels.rotation = axis.LabelStyle.FontAngle;
        }

        return labels;
    }

    private static object ConvertAxisTitle(Dundas.Charting.WinControl.Axis axis)
    {
        // A null or empty title yields null rather than a title object.
        if (string.IsNullOrEmpty(axis.Title))
        {
            return null;
        }

        dynamic factory = new ObjectFactory();
        dynamic t = factory.title(new { title = axis.Title, label = ConvertLabel(axis.TitleFont, axis.TitleColor) });
        var align = ConvertAxisTitleAlignment(axis);
        // Center alignment is never written; only other alignments are set.
        if (align != "center")
        {
            t.align = align;
        }

        return t;
    }
}
}
