/*
 * Combines several child commands into one: XAML fills Children through the content property,
 * executing runs each child's command in list order with the same argument, and it can execute
 * only when there is at least one child and all of them can.
 */
using System;
using System.Linq;
using System.Windows.Markup;
using System.Windows;

namespace Prism.Runtime.Base.ObjectModel
{
    [ContentProperty("Children")]
    public class AggCommand : GenericCommand
    {
        private CommandCollection _children;
        /// <summary>
        /// Null handlers go to the base because arguments of a base-constructor call cannot refer
        /// to instance methods; the real handlers are assigned in the body.
        /// </summary>
        public AggCommand() : base((GenericArgReturnCallback<object, object>)null, (Predicate<object>)null) {
            ExecuteHandler = new GenericArgReturnCallback<object, object>(AggCommandExecute);
            CanExecuteHandler = new Predicate<object>(AggCommandCanExecute);
        }

        public CommandCollection Children
        {
            get { 
                if (_children == null) {
                    _children = new CommandCollection();
                }
                return _children; 
            }
        }

        private object AggCommandExecute(object args)
        {
            this._children.ForEach(c => c.Command.Execute(args));
            return null;
        }

        private bool AggCommandCanExecute(object args)
        {
            if (_children == null || _children.Count == 0) return false;
            return _children.All(c => c.Command != null && c.Command.CanExecute(args));
        }
    }
}
