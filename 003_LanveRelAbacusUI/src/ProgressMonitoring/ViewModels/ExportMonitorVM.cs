/*
 * Supplies the export-specific texts and settings for the shared progress monitor. The subtitle
 * can name the exported item, the target file, both or neither. Events are filtered to the Export
 * operation. The window stays open at the end, because the default here is not to close.
 */
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.ProgressMonitoring.ViewModels
{
    public class ExportMonitorVM : ProgressMonitorBase
    {
        private string _fileName;
        private string _renneTiaName;

        public ExportMonitorVM(string renneTiaName, string fileName)
            : base()
        {
            // Both values are set before anything reads SubTitle, and the getter looks at both, so
            // their order here does not change the text.
            RenneTiaName = renneTiaName;
            FileName = fileName;
        }

        public ExportMonitorVM(ManagementEventsSubscriber subscriber,
            ManagementEventsClient client, string renneTiaName, string fileName)
            : base(subscriber, client)
        {
            RenneTiaName = renneTiaName;
            FileName = fileName;
        }

        // =================================================================================
        // PROPERTIES

        public override string Title
        {
            get
            {
                return BrandStringFormatter.Convert(Monitoring.ExportRenneTia_title, Brand.Brand_rennetia);
            }
        }

        public override string SubTitle
        {
            get
            {
                // Picks one of four templates from which values are present. Both empty gives the
                // plain body. Only a file, for example an empty name with a file name of "a.bak",
                // gives the file template with "a.bak". Only a name gives the name template. Both
                // present gives the combined template, with the name first and then the file name.
                if (string.IsNullOrEmpty(FileName) && string.IsNullOrEmpty(RenneTiaName))
                    return BrandStringFormatter.Convert(Monitoring.ExportRenneTia_body, Brand.Brand_rennetia);

                // Reached only when at least one value is set, so here the file name is known to
                // be non-empty.
                if (string.IsNullOrEmpty(RenneTiaName))
                    return BrandStringFormatter.Convert(Monitoring.ExportRenneTia_body_withFileName, Brand.Brand_rennetia, FileName);

                // Reached only when the name is set, so a missing file name is the one remaining
                // gap.
                if (string.IsNullOrEmpty(FileName))
                    return BrandStringFormatter.Convert(Monitoring.ExportRenneTia_body_withRenneTiaName, Brand.Brand_rennetia, RenneTiaName);

                return BrandStringFormatter.Convert(Monitoring.ExportRenneTia_body_withBothFileAndRenneTiaName,
                        Brand.Brand_rennetia, RenneTiaName, FileName);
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
                UpdateOnChangeAndRaise(ref _fileName, value, "SubTitle");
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
                UpdateOnChangeAndRaise(ref _renneTiaName, value, "SubTtitle");
            }
        }

        protected override CubeDataOperation Operation
        {
            get
            {
                // Events for any other operation are skipped by the base handler.
                return CubeDataOperation.Export;
            }
        }

        protected override bool IsShutOnEndedDefault
        {
            get
            {
                // False here means that, with the parameterless constructor, the window is brought
                // to the front when the export ends instead of closing, so the user sees the
                // result.
                return false;
            }
        }
    }
}
