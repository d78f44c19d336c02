/*
 * Bound collection of table view models over an observable collection of Table models, with each
 * view model produced by the supplied creation callback. It adds nothing to its base class.
 */
using System.Collections.ObjectModel;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class TableViewModels : BoundViewModelCollection<TableViewModel, AbacusEnvironment, Table>
    {
        public TableViewModels(ObservableCollection<Table> source, GenericArgReturnCallback<Table, TableViewModel> creationHandler)
            : base(source, creationHandler)
        {
        }
    }
}
