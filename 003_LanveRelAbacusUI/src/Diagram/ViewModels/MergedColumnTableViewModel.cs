/*
 * Table view model for MergedColumns models that differs from its base only in how column view
 * models are made. It reuses a MergedColumnViewModel already stored in a column's Attachment or
 * creates a new one. It then attaches model, parent and environment in the same order the base
 * class uses.
 */
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class MergedColumnTableViewModel : TableViewModel
    {
        public MergedColumnTableViewModel()
            : base()
        {
        }

        public MergedColumnTableViewModel(AbacusEnvironment env, DiagramViewModel parent, MergedColumns model)
            : base(env, parent, model)
        {
        }

        protected override ColumnViewModel CreateColumnViewModel(Column c)
        {
            PrismNullArgumentException.VerifyNotNull(c, "c");

            ColumnViewModel cvm = null;

            if (c.Attachment is MergedColumnViewModel) cvm = (MergedColumnViewModel)(object)c.Attachment;
            else cvm = new MergedColumnViewModel();

            cvm.AttachModel(c, false);
            cvm.AttachParent(this, false);
            cvm.AttachEnvironment(Environment, true);

            return cvm;
        }
    }
}
