/*
 * Wraps an observable collection of Edge models as a bound collection of edge view models, each
 * built by the supplied creation callback. It adds two lookups that return the edges touching a
 * given column: one matches by column view model and one by column model.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class EdgeViewModels : BoundViewModelCollection<EdgeViewModel, AbacusEnvironment, Edge>
    {
        public EdgeViewModels(ObservableCollection<Edge> source, GenericArgReturnCallback<Edge, EdgeViewModel> creationHandler)
            : base(source, creationHandler)
        {
        }

        public IEnumerable<EdgeViewModel> this[ColumnViewModel column]
        {
            get
            {
                return this.Where(e => e.Start == column || e.End == column);
            }
        }
        public IEnumerable<EdgeViewModel> this[LanveRel.InformationSourceManager.Abacus.Model.Column column]
        {
            get
            {
                // Edges with no attached model are skipped here rather than dereferenced.
                return this.Where(e => e.Model != null && (e.Model.Start == column || e.Model.End == column));
            }
        }
    }
}
