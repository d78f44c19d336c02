/*
 * Markup extensions that pick a value by condition. An IfBase checks its Argument through
 * QueryCondition and yields Result; otherwise it hands the same Argument to its ElseIf and asks
 * that one instead, so a chain of conditions reads like if/else-if. IfEqual supplies the condition
 * by comparing Argument with ExpectedValue.
 */
using Prism.Runtime.Base.Exceptions;
using System;
using System.Windows.Markup;

namespace Prism.Dravovex
{
    [MarkupExtensionReturnType(typeof(object))]
    public abstract class ArgumentBase : MarkupExtension
    {
        public ArgumentBase()
        {
        }

        public object Argument { get; set; }

    }


    [MarkupExtensionReturnType(typeof(object))]
    public abstract class IfBase : ArgumentBase
    {
        public IfBase()
        {
        }

        #region Properties

        public object Result { get; set; }

        public IfBase ElseIf { get; set; }

        #endregion

        #region Protected methods

        protected abstract bool QueryCondition();

        #endregion

        #region Overrides

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            if (QueryCondition())
            {
                return Result;
            }
            else
            {
                if (ElseIf != null)
                {
                    // Argument is copied to each ElseIf before it is asked, so callers set it only
                    // on the head of the chain. Example: the head expects 1 with Result "a" and
                    // its ElseIf expects 2 with Result "b"; Argument 2 yields "b".
                    ElseIf.Argument = Argument;
                    return ElseIf.ProvideValue(serviceProvider);
                }
            }

            // Reached when no condition in the chain holds, e.g. Argument 3 in the example above.
            return null;
        }

        #endregion
    }

    [MarkupExtensionReturnType(typeof(object))]
    public class IfEqual : IfBase
    {
        public IfEqual()
        {
        }

        #region Properties

        public object ExpectedValue { get; set; }

        #endregion

        #region Protected methods

        protected override bool QueryCondition()
        {
            // Compares by value through object.Equals, so equal strings and boxed values match.
            return object.Equals(ExpectedValue, Argument);
        }

        #endregion
    }
}
