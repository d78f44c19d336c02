/*
 * A leaf node for one repository widget, kept in Tag, with its image picked from the widget's type
 * and appearance.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Base.Exceptions;
using System;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
    public class WidgetNode : CustomTreeNode
    {
        internal WidgetNode(WidgetRepositoryWrap o) : base(o.Caption, GetKey(o))
        {
            Tag = o;
            AllowMultiSelection = false;

            ShowExpansionIndicator = false;

            Implementation = new WidgetVI();

            SelectionFilter = "DX.Filters.Widget";

            Image = HierarchyFactory.GetElementImage(o.Type, o.Appearance);
        }

        public WidgetRepositoryWrap WidgetData { get { return Tag as WidgetRepositoryWrap; } }


        internal static string GetKey(WidgetRepositoryWrap o)
        {
            PrismNullArgumentException.VerifyNotNull(o, "o");

            if (o.HasDataosurce)
            {
                // For example, data source id "ds1" and object key "w7" give the key "ds1\w7".
                return o.DatasourceId + @"\" + o.ObjectKey;
            }

            // A widget without a data source gets a new GUID, so its key differs every time a node
            // is built for it.
            return Guid.NewGuid().ToString();
        }
    }
}
