/*
 * Member nodes for multi-level dimensions, each naming its own data reader key. A member node
 * shows an expansion indicator unless it stands for the last level. The shorter constructor takes
 * its image from the member.
 */
using LanveRel.InformationSourceManager;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.Data;
using System.Drawing;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class MultiLevelMemberNode : MemberNode
    {
        internal MultiLevelMemberNode(CustomTreeNode parentNode, IMember mem, bool isLastLevel) : this(parentNode, mem, ISImages.GetMemberImageSmall(mem), isLastLevel)
        {

        }

        internal MultiLevelMemberNode(CustomTreeNode parentNode, IMember mem, Image img, bool isLastLevel) : base(parentNode, mem, img)
        {
            ReaderKey = "DX.MultiLevelMemberDataReader";

            ShowExpansionIndicator = !isLastLevel;
        }
    }

    public class MultiLevelAllMemberNode : AllMemberNode
    {
        internal MultiLevelAllMemberNode(CustomTreeNode parentNode, AllMember mem) :
            base(parentNode, mem)
        {
            ReaderKey = "DX.MultiLevelAllMemberDataReader";
        }
    }
}
