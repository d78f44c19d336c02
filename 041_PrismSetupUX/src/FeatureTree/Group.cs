/*
 * Holds a named, described group of features for the feature tree. Features sit in an
 * ObservableCollection, so bound lists see items added or removed, while Name and Desc are plain
 * get/set properties.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Prism.Setup.UX.FeatureTree
{
    public class Group : INotifyPropertyChanged
    {
        private string name;
        private string desc;
        private ObservableCollection<Feature> features;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Desc
        {
            get { return desc; }
            set { desc = value; }
        }

        public ObservableCollection<Feature> Features
        {
            get { return features; }
            set { features = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
