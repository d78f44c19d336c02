using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    /// <summary>
    /// Encapsulates a result of assembling a particular parsing tree node.
    /// </summary>
    public class AssemblyResult
    {
        /// <summary>
        /// The success and failure constructors each set every field, so a result is either an
        /// object or an error node with a message, never both.
        /// </summary>
        private bool assemblySuccess;
        private ParseTreeNode assemblyErroneousNode;
        private string assemblyErrorMessage;
        private object assemblyObject;

        /// <summary>
        /// Creates a successful result.
        /// </summary>
        /// <param name="assembledObject">The object assembled from a valid parsing tree node.</param>
        public AssemblyResult(object assembledObject)
        {
            assemblySuccess = true;
            assemblyObject = assembledObject;
            assemblyErrorMessage = null;
            assemblyErroneousNode = null;
        }

        /// <summary>
        /// Creates a failed result.
        /// </summary>
        /// <param name="erroneousNode">The node that could not be assembled.</param>
        /// <param name="message">Message describing why the node could not be assembled.</param>
        public AssemblyResult(ParseTreeNode erroneousNode, string message)
        {
            assemblySuccess = false;
            assemblyErroneousNode = erroneousNode;
            assemblyErrorMessage = message;
            assemblyObject = null;
        }

        /// <summary>
        /// Returns true or false depending on the success of the assembly.
        /// </summary>
        public bool Success
        {
            get { return assemblySuccess; }
        }

        /// <summary>
        /// Returns the node that could not be assembled or null if the assembly was successful.
        /// </summary>
        public ParseTreeNode ErroneousNode
        {
            get { return assemblyErroneousNode; }
        }

        /// <summary>
        /// Returns a message describing why the node could not be assembled or 
        /// null if the assembply was successful.
        /// </summary>
        public string ErrorMessage
        {
            get { return assemblyErrorMessage; }
        }

        /// <summary>
        /// Returns the assembled object or null if the assembply was not successful.
        /// </summary>
        public object Object
        {
            get { return assemblyObject; }
        }
    }
}
