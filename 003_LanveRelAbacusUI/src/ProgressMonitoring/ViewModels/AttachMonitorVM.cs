/*
 * Supplies the attach-specific texts and settings for the shared progress monitor; the base class
 * owns the event subscription and the progress, end and error state. This class only supplies the
 * branded title, a subtitle built from the optional folder, the Attach operation used to filter
 * incoming events, and a close-when-done default.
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
    public class AttachMonitorVM : ProgressMonitorBase
    {
        private string _folder;

        public AttachMonitorVM(string folder)
            : base()
        {
            // Goes through the private setter, so the value is stored via UpdateOnChangeAndRaise
            // and not by writing the field directly.
            Folder = folder;
        }

        public AttachMonitorVM(ManagementEventsSubscriber subscriber,
            ManagementEventsClient client, string folder)
            : base(subscriber, client)
        {
            Folder = folder;
        }

        // =================================================================================
        // PROPERTIES

        public override string Title
        {
            get
            {
                return BrandStringFormatter.Convert(Monitoring.AttachFolder_title, Brand.Brand_rennetias);
                    
            }
        }

        public override string SubTitle
        {
            get
            {
                // A null or empty folder selects the generic body template; otherwise the folder
                // is passed to the formatter as an extra argument.
                return
                    string.IsNullOrEmpty(Folder) ?
                        BrandStringFormatter.Convert(Monitoring.AttachFolder_body, Brand.Brand_rennetia) :
                        BrandStringFormatter.Convert(Monitoring.AttachFolder_body_withFolder, Brand.Brand_rennetia, Folder);
            }
        }

        public string Folder
        {
            get
            {
                return _folder;
            }

            private set
            {
                UpdateOnChangeAndRaise(ref _folder, value, "Subtitle");
            }
        }

        protected override CubeDataOperation Operation
        {
            get
            {
                // The base event handler drops every event whose operation differs from this
                // value, so this monitor reacts only to attach progress.
                return CubeDataOperation.Attach;
            }
        }

        protected override bool IsShutOnEndedDefault
        {
            get 
            {
                // When built with the parameterless constructor, the base copies this into
                // IsShutOnEnded, so the window closes itself once the attach completes.
                return true;
            }
        }
    }
}
