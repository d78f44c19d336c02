/*
 * Declares an empty class named EmptyExplorerPanel in the taskpane metadata view namespace,
 * separate from the panel of the same name under MetaDataView.
 */
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Resources;
using LanveRel.InformationSourceManager;
using System.Windows.Forms;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.AES.Commands;
using Prism.Libraries.QuestionComposition;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Resources;
using Prism.Runtime.Base.Branding;

namespace LanveRel.InformationSharing.Views.Taskpane.MetaDataView
{
    /// <summary>
    /// It has no members, and with no access modifier it is internal to its assembly.
    /// </summary>
    class EmptyExplorerPanel
    {
    }
}
