/*
 * Base for parameter types: a name that subclasses set, and a DoesMatch test on any object.
 */
namespace Prism.Libraries.QuestionComposition.Management
{
    public abstract class ParTypeBase
    {
        protected string name;

        public string Name
        {
            get { return name; }
        }
        public abstract bool DoesMatch(object o);
    }
}
