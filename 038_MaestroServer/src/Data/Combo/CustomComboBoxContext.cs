/*
 * Adds dashboard, token and widget identifier properties to the serializable Telerik combo box
 * request context.
 */
namespace Maestro.Server.Data.Combo {
    using System;
    using Telerik.Web.UI;

    [ Serializable ]
    public class CustomComboBoxContext : RadComboBoxContext {
        public string dashboardID { get; set; }

        public string token { get; set; }
        public string widgetDID { get; set; }
    }
}
