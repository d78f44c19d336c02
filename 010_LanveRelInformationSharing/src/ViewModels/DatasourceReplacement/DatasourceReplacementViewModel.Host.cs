/*
 * Holds the options and datasource lists used to replace datasources in a Prism document. The
 * constructor's order matters: SetDefaults reads stored options from the resource document,
 * SetPrismDocument takes the environment and wraps the document's datasources, and SetTargets
 * builds the target list from the information source manager. A PropertyObserver then rebuilds the
 * targets whenever the manager's Datasources changes. Changing CreateBackup or RemoveOriginal
 * raises a notification and saves both flags as XML under one resource key through
 * ThreadTools.Run. The next instance reads them back in SetDefaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using LanveRel.InformationSharing.Documents;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DatasourceReplacement
{
    public class DatasourceReplacementViewModel : XmlAble
    {
        /// <summary>
        /// The same key is used for reading in SetDefaults and for writing in SetXmlToResourceFile,
        /// so saved options are found again.
        /// </summary>
        private const string xmlResourcesKey = "datasourceReplacement";

        public DatasourceReplacementViewModel(PrismDocument pdoc)
        {
            SetDefaults();
            SetPrismDocument(pdoc);
            SetTargets();

            // The observer is created after SetTargets has built the first list; later changes to
            // the manager's Datasources run HandleISMChanged again.
            _datasourcesObserver = new PropertyObserver<InformationSourceManagerDocument>(InformationSourceManagerDocument.GetManager(), () => InformationSourceManagerDocument.GetManager().Datasources, HandleISMChanged);
        }

        private void SetXmlToResourceFile()
        {
            // The XML is built on the calling thread, so it holds the flag values as they are at
            // the moment of the change; the delegate only writes the finished document.
            var xdoc = new XDocument();
            xdoc.Add(GetXml());

            ThreadTools.Run("datasourceReplacement.resourceSave", delegate
            {
                ResourcesService.WriteDocument(xmlResourcesKey, xdoc);
            });
        }

        private void HandleISMChanged(InformationSourceManagerDocument ism)
        {
            // A new list replaces the old one instead of clearing it. For example, a manager with
            // 3 datasources yields 3 TargetDatasourceViewModel objects, followed by a single
            // "TargetDatasources" notification.
            _targetDatasources = new List<TargetDatasourceViewModel>();
            foreach (var ds in InformationSourceManagerDocument.GetManager().Datasources)
            {
                _targetDatasources.Add(new TargetDatasourceViewModel(this, ds));
            }
            RaisePropertyChanged("TargetDatasources");
        }

        private void SetTargets()
        {
            // Reuses the change handler, so the first target list is built exactly as later
            // rebuilds are.
            HandleISMChanged(InformationSourceManagerDocument.GetManager());
        }

        private void SetDefaults()
        {
            // These values apply only when no stored document exists or it has no root element.
            _createBackup = true;
            _removeOriginalDatasource = false;

            var resDoc = ResourcesService.ReadDocument(xmlResourcesKey);
            if (resDoc == null)
                return;

            // The stored element, when present, replaces the defaults set above.
            var root = resDoc.Root;
            if (root != null)
                LoadXml(root);
        }

        private void SetPrismDocument(PrismDocument pdoc)
        {
            // pdoc is checked here, after SetDefaults has already read the resources, so a null
            // document fails only after that read.
            PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");
            this.Environment = pdoc.GetEnvironment();
            // SetDatasources needs the PrismDocument, which is why this step runs before
            // SetTargets in the constructor.
            this.SetDatasources(pdoc.DataSources);
        }

        private void SetDatasources(IEnumerable<DataSourceDocument> datasources)
        {
            // Deferred query: pdoc.DataSources is read, and new DocumentDatasourceViewModel
            // objects are created, on every enumeration of Datasources.
            this.Datasources = from dsdoc in datasources
                               select new DocumentDatasourceViewModel(this, dsdoc);
        }

        public Environment Environment { get; private set; }

        public IEnumerable<DocumentDatasourceViewModel> Datasources { get; private set; }
        private PropertyObserver<InformationSourceManagerDocument> _datasourcesObserver;

        public IEnumerable<TargetDatasourceViewModel> TargetDatasources { get { return _targetDatasources; } }
        private List<TargetDatasourceViewModel> _targetDatasources;

        public bool CreateBackup
        {
            get
            {
                return _createBackup;
            }
            set
            {
                // Setting the current value returns early, with no notification and no resource
                // write.
                if (this._createBackup == value)
                {
                    return;
                }

                this._createBackup = value;
                this.RaisePropertyChanged("CreateBackup");

                // Each real change causes one save, and that save includes both flags.
                this.SetXmlToResourceFile();
            }
        }
        private bool _createBackup;

        public bool RemoveOriginal
        {
            get
            {
                return _removeOriginalDatasource;
            }
            set
            {
                if (this._removeOriginalDatasource == value)
                {
                    return;
                }

                this._removeOriginalDatasource = value;
                // As with CreateBackup, a real change raises the notification and then saves both
                // flags.
                this.RaisePropertyChanged("RemoveOriginal");

                this.SetXmlToResourceFile();
            }
        }
        private bool _removeOriginalDatasource;

        /// <summary>
        /// Gets the data xml
        /// </summary>
        /// <returns>XElement with data</returns>
        public override XElement GetXml()
        {
            var xml = base.GetXml();
            // The attribute names must match the ones LoadXml reads, or saved options would not
            // load back.
            xml.SetAtt("_createBackup", _createBackup);
            xml.SetAtt("_removeOriginalDatasource", _removeOriginalDatasource);
            return xml;
        }

        /// <summary>
        /// Loads data from XML
        /// </summary>
        /// <param name="root">xml-object</param>
        public virtual void LoadXml(XElement root)
        {
            // The flags are set on the fields directly, so loading raises no notifications and
            // causes no save. A missing attribute gives false. For example, stored XML without
            // "_createBackup" turns off backups, even though the default set in SetDefaults is
            // true.
            base.LoadXml(root);

            _createBackup = root.GetAttBool("_createBackup", false);
            _removeOriginalDatasource = root.GetAttBool("_removeOriginalDatasource", false);
        }

        public ReplaceDatasourcesCommand ReplaceDatasourcesCommand
        {
            get
            {
                // Created on first access and then reused, so bindings always get the same command
                // instance.
                if (_replaceDatasourcesCommand == null)
                {
                    _replaceDatasourcesCommand = new ReplaceDatasourcesCommand(this);
                }

                return _replaceDatasourcesCommand;
            }
        }
        private ReplaceDatasourcesCommand _replaceDatasourcesCommand;
    }

    public class ReplaceDatasourcesCommand : GenericCommand
    {
        internal ReplaceDatasourcesCommand(DatasourceReplacementViewModel host)
            : base((Prism.Runtime.Base.GenericArgReturnCallback<object, object>)null)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            this.Host = host;
            // The base constructor receives a null callback; the real handlers are assigned here
            // once Host is stored.
            this.ExecuteHandler = this.ExecuteCore;
            this.CanExecuteHandler = this.CanExecuteCore;
        }

        public DatasourceReplacementViewModel Host { get; private set; }

        private object ExecuteCore(object o)
        {
            return null;
        }

        private bool CanExecuteCore(object o)
        {
            return true;
        }
    }
}
