/*
 * Keeps a view-model collection bound to a column source, and lets a column view model that is
 * removed and then inserted again get back its model and parent. RemoveItem saves the item, its
 * model and its parent in one shared backup before detaching both. The next InsertItem reattaches
 * them only if that same instance comes back, and then drops the backup.
 */
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;


namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class ColumnViewModels : BoundViewModelCollection<ColumnViewModel, AbacusEnvironment, Column>
    {
        /// <summary>
        /// Holds at most one removal. It is null when the last removed item had no model, and after
        /// any insert, so only the insert right after a removal can restore anything.
        /// </summary>
        Tuple<ColumnViewModel, Column, TableViewModel> _removedItemBackup = null;

        public ColumnViewModels(ObservableCollection<Column> source, GenericArgReturnCallback<Column, ColumnViewModel> creationHandler) :
            base(source, creationHandler)
        {            
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];

            if(item.Model == null)
            {
                _removedItemBackup = null;
            }
            else
            {
                _removedItemBackup = new Tuple<ColumnViewModel, Column, TableViewModel>(item, item.Model, item.ParentViewModel);
            }

            base.RemoveItem(index);

            // Detaching happens after the base removal, so the backup already holds the model and
            // parent that these calls clear.
            item.AttachModel(null, false);
            item.AttachParent(null, false);
        }

        protected override void InsertItem(int index, ColumnViewModel item)
        {
            base.InsertItem(index, item);

            if (_removedItemBackup != null && _removedItemBackup.Item1 == item)
            {
                if (item.ParentViewModel != _removedItemBackup.Item3 && _removedItemBackup.Item3 != null)
                {
                    item.AttachParent(_removedItemBackup.Item3, false);
                }

                // The column is reattached only while the restored parent's table model still
                // lists it, so a column deleted from the model in the meantime stays detached.
                if (item.Model == null && item.ParentViewModel != null
                    && item.ParentViewModel.Model != null && item.ParentViewModel.Model.Columns.Contains(_removedItemBackup.Item2))
                {
                    item.AttachModel(_removedItemBackup.Item2, false);
                }
            }

            _removedItemBackup = null;
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            base.MoveItem(oldIndex, newIndex);
        }
    }
}
