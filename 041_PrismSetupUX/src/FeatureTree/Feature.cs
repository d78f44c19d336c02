/*
 * Holds one installable feature for the feature tree as plain settable properties. These cover its
 * id, display name, selection and Manual flags, Selector string, owning group name, and its list
 * of Test items.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Prism.Setup.UX.FeatureTree
{
    public class Feature : INotifyPropertyChanged
    {
        private string id;
        private string name;
        private bool selected;
        private bool manual;
        private string selector;
        /// <summary>
        /// Links to its group by name only, not by reference to a Group object.
        /// </summary>
        private string groupName;
        /// <summary>
        /// Stays null until assigned; nothing in this class creates the list.
        /// </summary>
        private List<Test> tests;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        public bool Manual
        {
            get { return manual; }
            set { manual = value; }
        }

        public string Selector
        {
            get { return selector; }
            set { selector = value; }
        }

        public string GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }

        public List<Test> Tests
        {
            get { return tests; }
            set { tests = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
