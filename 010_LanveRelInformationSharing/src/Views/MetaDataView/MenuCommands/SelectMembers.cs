namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;


    /// <summary>
    /// Same behaviour as SelectChildren, shown with the caption and key for selecting members.
    /// </summary>
    public class SelectMembers : SelectChildren
    { 

        /// <summary>
        /// The key of the command that selects the members of the selected nodes
        /// </summary>
        public const string _Key = "DX_Menu_SelectMembers";

        internal SelectMembers(Environment env, CustomTree tree)
            : base(env, tree, "&Select Members", _Key)
        {
        }       
    }
}
