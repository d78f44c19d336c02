/*
 * View model placed under a ColumnViewModel that reuses the parent's environment and Column model,
 * and can hold an OverviewTableModel whose presence HasTable reports.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class OverviewColumnModel : ViewModelHierarchyItem<AbacusEnvironment, ColumnViewModel, Column>
    {
        #region FIELDS 

        private OverviewTableModel _table;
        #endregion #FIELDS

        #region CTORS
        public OverviewColumnModel(ColumnViewModel parent) : base(parent.Environment, parent, null)
        {
            this.IsAttachedingToModel = false;
            AttachModel(parent.Model);

        }
        
        #endregion  

        #region METHODS
        public bool HasTable
        {
            get { return _table != null; }
        }

        
        #endregion #METHODS

        #region PROPERTIES
        public OverviewTableModel Table
        {
            get { return _table; }
            set 
            { 
                // HasTable depends only on _table, so its change notice is raised only when
                // UpdateOnChangeAndRaise reports that Table changed.
                if (UpdateOnChangeAndRaise(ref _table, value, "Table"))
                    RaisePropertyChanged("HasTable");

            }
        }
        #endregion #PROPERTIES
    }
}
