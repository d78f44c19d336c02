/*
 * View model placed under a TableViewModel that reuses the parent's environment and attaches the
 * parent's Table model, with IsAttachedingToModel cleared before attaching.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class OverviewTableModel : ViewModelHierarchyItem<AbacusEnvironment, TableViewModel, Table>
    {
        #region CTORS
        public OverviewTableModel(TableViewModel parent) : base(parent.Environment, parent, null)
        {
            this.IsAttachedingToModel = false;
            AttachModel(parent.Model);

        }
        #endregion 
    }
}
