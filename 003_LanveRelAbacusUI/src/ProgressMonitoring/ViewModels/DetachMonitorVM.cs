/*
 * Supplies the detach-specific texts and settings for the shared progress monitor, which does all
 * the event handling and state tracking. This class only provides the branded title, a subtitle
 * that names the detached item when one is given, the Detach operation used to filter events, and
 * a close-when-done default.
 */
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using System;
using System.Text;

namespace LanveRel.Abacus.UI.ProgressMonitoring.ViewModels
{
    public class DetachMonitorVM : ProgressMonitorBase
    {
        private string _renneTiaName;

        public DetachMonitorVM(string renneTiaName)
            : base()
        {
            // Stored through the private setter, which uses UpdateOnChangeAndRaise so the change
            // is reported like any other property change.
            RenneTiaName = renneTiaName;
        }

        public DetachMonitorVM(ManagementEventsSubscriber subscriber,
            ManagementEventsClient client, string renneTiaName)
            : base(subscriber, client)
        {
            RenneTiaName = renneTiaName;
        }

        // =================================================================================
        // PROPERTIES

        public override string Title
        {
            get
            {
                return BrandStringFormatter.Convert(Monitoring.DettachRenneTia_title, Brand.Brand_rennetia);
            }
        }

        public override string SubTitle
        {
            get
            {
                // A null or empty name falls back to the generic body template; otherwise the name
                // becomes an extra format argument for the body template that includes the name.
                return
                    string.IsNullOrEmpty(RenneTiaName) ?
                        BrandStringFormatter.Convert(Monitoring.DettachRenneTia_body, Brand.Brand_rennetia) :
                        BrandStringFormatter.Convert(Monitoring.DettachRenneTia_body_withRenneTia, Brand.Brand_rennetia, RenneTiaName);
            }
        }

        public string RenneTiaName
        {
            get
            {
                return _renneTiaName;
            }

            private set
            {
                UpdateOnChangeAndRaise(ref _renneTiaName, value, "Subtitle");
            }
        }

        protected override CubeDataOperation Operation
        {
            get
            {
                // Incoming events carrying any other operation are ignored by the base handler.
                return CubeDataOperation.Detach;
            }
        }

        protected override bool IsShutOnEndedDefault
        {
            get
            {
                // Read by the base's parameterless constructor to set IsShutOnEnded, so a detach
                // monitor built that way closes its window when the operation finishes.
                return true;
            }
        }
    }
}
