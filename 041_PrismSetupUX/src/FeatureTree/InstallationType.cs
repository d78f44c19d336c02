/*
 * Represents one installation type that owns the groups of features listed under it. IsChecked
 * wraps Selected for binding. Only IsChecked raises PropertyChanged; setting Selected directly
 * stores the value without notifying.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Prism.Setup.UX.FeatureTree
{
    public class InstallationType : INotifyPropertyChanged
    {
        private string name;
        private string desc;
        private bool selected;
        private ObservableCollection<Group> groups;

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

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public ObservableCollection<Group> Groups
        {
            get { return groups; }
            set { groups = value; }
        }

        /// <summary>
        /// Reads and writes the same Selected field, so a binding to IsChecked and code using
        /// Selected always agree.
        /// </summary>
        public bool IsChecked
        {
            get { return Selected; }
            set
            {
                // This will prevent an endless loop
                if (Selected == value)
                    return;

                Selected = value;

                // The notification names IsChecked only, so views bound to Selected are not told
                // of the change.
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Notifies only when at least one handler is attached; with none, the call does nothing.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
