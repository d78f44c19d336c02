using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Prism.Setup.UX.FeatureTree
{
    [XmlType(AnonymousType = true, Namespace = "http://tempuri.org/FeatureTreeSchema.xsd")]
    [XmlRoot(Namespace = "http://tempuri.org/FeatureTreeSchema.xsd", IsNullable = false)]
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("xsd", "4.0.30319.1")]
    [Serializable]
    public class FeatureTree
    {
        #region Member Fields

        private System.Action _notifyInstalationChecked;

        private ObservableCollection<InstallationType> _InstallationTypes;
        #endregion

        #region Public Properties

        public ObservableCollection<InstallationType> InstallationTypes
        {
            get { return _InstallationTypes; }

            set { _InstallationTypes = value; }
        }

        #endregion

        #region Methods

        public void SetBehaviorFeatureTree(System.Action notifyInstalationChecked)
        {
            foreach (InstallationType item in this.InstallationTypes)
            {
                item.PropertyChanged += new PropertyChangedEventHandler(ItemPropertyChanged);
                _notifyInstalationChecked = notifyInstalationChecked;
            }
        }

        public bool IsFeatureManual(string featureID)
        {
            IEnumerable<InstallationType> installationTypes =
                   from installationType in this.InstallationTypes
                   where installationType.IsChecked == true
                   select installationType;

            foreach (InstallationType installationtype in installationTypes)
            {
                IEnumerable<IEnumerable<Feature>> manualFeaturesInGroups =
                from groupItem in installationtype.Groups
                select from featureItem in groupItem.Features
                       where featureItem.Manual && featureItem.Id == featureID
                       select featureItem;




                if (manualFeaturesInGroups.Any(manualFeature => manualFeature.Any()))
                    return true;
            }

            return false;
        }

        public bool IsFeatureSelected(string featureID)
        {
            IEnumerable<InstallationType> installationTypes =
                   from installationType in this.InstallationTypes
                   where installationType.IsChecked == true
                   select installationType;

            foreach (InstallationType installationtype in installationTypes)
            {
                IEnumerable<IEnumerable<Feature>> selectedFeaturesInGroups =
                from groupItem in installationtype.Groups
                select from featureItem in groupItem.Features
                       where featureItem.Selected && featureItem.Id == featureID
                       select featureItem;

                if (selectedFeaturesInGroups.Any(selectedFeature => selectedFeature.Any()))
                    return true;
            }

            return false;
        }

        public void SetFeatureSelected(string featureId, bool selected = true)
        {
            try
            {

                IEnumerable<InstallationType> installationTypes =
                       from installationType in this.InstallationTypes
                       where installationType.IsChecked == true
                       select installationType;

                foreach (InstallationType installationtype in installationTypes)
                {
                    foreach (Group group in installationtype.Groups)
                    {
                        var foundItems = from featureItem in @group.Features
                                         where featureItem.Id == featureId
                                         select featureItem;

                        if (foundItems.Any())
                        {
                            foundItems.SingleOrDefault().Selected = selected;
                        }
                    }
                }


            }
            catch (Exception e)
            {
                WixUx.Model.Engine.Log(LogLevel.Error, "Error :" + e.Message);
            }
        }

        public List<Test> SelectedFeatureTests()
        {
            List<Test> selectedTestList = new List<Test>();

            IEnumerable<InstallationType> installationTypes =
                    from installationType in this.InstallationTypes
                    where installationType.IsChecked == true
                    select installationType;

            foreach (InstallationType installationtype in installationTypes)
            {
                foreach (Group group in installationtype.Groups)
                {
                    var selectedFeatures = from FeatureItem in @group.Features
                                           where FeatureItem.Selected == true && FeatureItem.Manual == false
                                           select FeatureItem;
                    foreach (Feature feature in selectedFeatures)
                    {
                        if (feature.Tests != null)
                            selectedTestList.AddRange(feature.Tests);
                    }
                }
            }

            return selectedTestList;
        }

        private void ItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsChecked")
            {
                InstallationType item = sender as InstallationType;
                if (item != null)
                {
                    if (item.IsChecked)
                    {
                        foreach (InstallationType insType in this.InstallationTypes)
                        {
                            if (insType != item)
                            {
                                insType.IsChecked = false;
                            }
                        }
                    }
                }
            }
            _notifyInstalationChecked.Invoke();
        }

        #endregion
    }
}
