/*
 * The node classes BetweenExpression, the binary operators and Function derive from this base. Its
 * only state is InParentheses, which defaults to false and is copied by their Clone methods.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public abstract class Expression : IExpression
    {
        private bool inParenthesis;

        public bool InParentheses 
        { 
            get { return inParenthesis; } 
            set { inParenthesis = value; } 
        }

        protected Expression() { }
    }
}
