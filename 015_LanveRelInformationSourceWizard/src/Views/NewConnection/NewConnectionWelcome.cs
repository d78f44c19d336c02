using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSourceWizard.Views.NewConnection
{
    /// <summary>
    /// First page of the new-data-source wizard (NewConnectionView): three choices - connect to an
    /// existing RenneTia (cube), connect to live data, or build a new RenneTia. A click raises
    /// ChoiceMade with the choice; NewConnectionView then shows the matching page.
    /// </summary>
    public class NewConnectionWelcome : UserControl
    {
        public enum Choice
        {
            ConnectToRenneTia,
            ConnectToLiveData,
            NewRenneTia
        }

        public delegate void ChoiceEventHandler(Choice choice);

        public event ChoiceEventHandler ChoiceMade;

        public NewConnectionWelcome()
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(12) };
            panel.Controls.Add(CreateButton(BrandStringFormatter.Convert("Connect to a {0}", Brand.Brand_rennetia), Choice.ConnectToRenneTia));
            panel.Controls.Add(CreateButton("Connect to live data", Choice.ConnectToLiveData));
            panel.Controls.Add(CreateButton(BrandStringFormatter.Convert("New {0}", Brand.Brand_rennetia), Choice.NewRenneTia));
            Controls.Add(panel);
        }

        private Button CreateButton(string text, Choice choice)
        {
            var button = new Button { Text = text, AutoSize = true, MinimumSize = new Size(220, 32), Margin = new Padding(6) };
            button.Click += (s, e) => OnChoiceMade(choice);
            return button;
        }

        /// <summary>Raises ChoiceMade (no handler: nothing happens).</summary>
        protected virtual void OnChoiceMade(Choice choice)
        {
            var handler = ChoiceMade;
            if (handler != null) handler(choice);
        }
    }
}
