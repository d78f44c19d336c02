namespace Prism.Web.AppServices.Dashboarding.ServiceProxy
{
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Data.Panels;
    using Prism.Service;
    using System.Dynamic;
    using System.Linq;

    public abstract partial class SwitchWidgetBaseHandler
    {
        /// <summary>
        /// Puts the old widget's data items into the new widget's panels as the client's data layout
        /// says: each entry names an old item by its key ("id") and the new widget's panel it goes to
        /// ("panel"). Entries whose item or panel is missing, or whose item the panel does not take,
        /// are skipped.
        /// </summary>
        private static void AdjustDataPanels(IServiceWidget newWidget, WidgetData oldData, arr newDataLayout)
        {
            if (newDataLayout == null)
            {
                return;
            }

            foreach (obj entry in newDataLayout.OfType<obj>())
            {
                var dpi = GetDataPanelItem(oldData, entry.Get<string>("id"));
                DataPanel panel;
                if (dpi == null || dpi.Assignable == null || !newWidget.Data.Panels.TryGetValue(entry.Get<string>("panel") ?? string.Empty, out panel))
                {
                    continue;
                }

                if (panel.IsSupported(dpi.Assignable))
                {
                    panel.Add(dpi.Assignable);
                }
            }
        }
    }
}
