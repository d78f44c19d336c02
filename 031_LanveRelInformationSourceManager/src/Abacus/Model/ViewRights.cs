namespace LanveRel.InformationSourceManager.Abacus.Model
{
    using System.Xml.Linq;
    using Prism.Runtime.Base.ObjectModel;
    using Prism;

    /// <summary>
    /// Saves the rights information on a block for a specific view
    /// </summary>
    public class ViewRights : BindableObject
    {
        private View _view;
        private string _creator;

        internal ViewRights(View view)
            : base(view)
        {
            _view = view;
            // A new view's creator is the licensed user's email; Load overwrites it with the saved
            // value.
            _creator = OxygenLicense.Instance.Info.Email;
        }

        /// <summary>
        /// gets the creator of the view which this object holds rights for
        /// </summary>
        public string Creator
        {
            get { return _creator; }
        }

        /// <summary>
        /// loads the serialized ViewRights from the provided xml element
        /// </summary>
        /// <param name="root"></param>
        internal void Load(XElement root)
        {
            // Get(this) finds this object's element, whose name is the type name GetXml writes.
            root = root.Get(this, false);

            // An existing creator is always replaced by what was stored.
            _creator = root.GetAttString("Creator");
        }

        /// <summary>
        /// returns the serialized ViewRights as an xml element
        /// </summary>
        public XElement GetXml()
        {
            var root = new XElement(GetType().Name);
            root.SetAtt("Creator", Creator);

            return root;
        }
    }
}
