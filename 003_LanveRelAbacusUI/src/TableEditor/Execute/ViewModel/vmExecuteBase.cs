/*
 * Abstract view model that holds an NQuery Query and declares normalize, parse, execute and commit
 * steps for subclasses to implement, each returning an untyped result.
 */
using NQuery;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.Abacus.UI.TableEditor.Execute.ViewModel
{
    public abstract class vmExecuteBase : BindableObject
    {
        protected vmExecuteBase(BindableObject owner) : base(owner) { }
        public abstract Query Query { get; set; }
        public abstract object Normalize();
        public abstract object Parse();
        public abstract object Execute();
        public abstract object Commit();
    }
}
