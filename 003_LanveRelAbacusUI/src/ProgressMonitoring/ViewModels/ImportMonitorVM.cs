/*
 * Supplies the import-specific texts and settings for the shared progress monitor. The subtitle
 * names the source file when one is given, events are filtered to the Import operation, and the
 * default keeps the window open after completion.
 */
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.ProgressMonitoring.ViewModels
{
    public class ImportMonitorVM : ProgressMonitorBase
    {
        private string _fileName;

        public ImportMonitorVM(string fileName)
            : base()
        {
            // Set through the private setter, so the value is stored by UpdateOnChangeAndRaise in
            // the same way as later changes would be.
            FileName = fileName;
        }

        public ImportMonitorVM(ManagementEventsSubscriber subscriber,
            ManagementEventsClient client, string fileName)
            : base(subscriber, client)
        {
            FileName = fileName;
        }

        // =================================================================================
        // PROPERTIES

        public override string Title
        {
            get
            {
                return BrandStringFormatter.Convert(Monitoring.ImportRenneTia_title, Brand.Brand_rennetia);
            }
        }

        public override string SubTitle
        {
            get
            {
                // A null or empty file name selects the generic body template; otherwise the file
                // name is inserted into the file-specific template.
                return
                    string.IsNullOrEmpty(FileName) ?
                        BrandStringFormatter.Convert(Monitoring.ImportRenneTia_body, Brand.Brand_rennetia) :
                        BrandStringFormatter.Convert(Monitoring.ImportRenneTia_body_withFileName, Brand.Brand_rennetia, FileName);
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }

            private set
            {
                UpdateOnChangeAndRaise(ref _fileName, value, "Subtitle");
            }
        }

        protected override CubeDataOperation Operation
        {
            get
            {
                // The base handler ignores events that carry any other operation.
                return CubeDataOperation.Import;
            }
        }

        protected override bool IsShutOnEndedDefault
        {
            get
            {
                // With the parameterless constructor this becomes IsShutOnEnded. False makes the
                // window restore and focus itself when the import ends, rather than close.
                return false;
            }
        }
    }
}
