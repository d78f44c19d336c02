/*
 * Turns a function call node into a function object. It expects child 0 to be the function name
 * and child 1 to be the assembled argument list. The list is flattened into the children, and the
 * function's registered parameter configurations are searched for the first one whose count and
 * argument types match. The arguments are then bound by parameter name to a new function object,
 * and defaults fill the rest. A count mismatch, a type mismatch or a provider that does not
 * support the chosen configuration is returned as a build message on the node. Shortcut functions
 * are evaluated at once, and their result is returned in place of the function.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    using System.Collections;

    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Management;
    using Prism.Runtime.Common.Parsing;

    /// <summary>
    /// An assembler function to assemble function parse tree nodes from the equation parse trees.
    /// </summary>
    internal class FunctionAssembler : AssemblerBase
    {
        #region Fields
        /// <summary>
        /// The dimension that owns the current formula.
        /// </summary>
        private IDimension dimension;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the FunctionAssembler class.
        /// </summary>
        public FunctionAssembler(IDimension dimension)
        {
            this.dimension = dimension;
        }

        #endregion Constructors

        #region Methods

        #region Public Methods

        /// <summary>
        /// Assembles the RenneTia object that represents the specified <see cref="ParseTreeNode"/>.
        /// </summary>
        /// <param name="childObjects">The already assembled child objects of this node.</param>
        /// <param name="usedObjects">The objects used by the current parse tree's assembled object.</param>
        /// <returns>The RenneTia data object that represents this parse tree node.</returns>
        public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
        {
            base.Assemble(node, childObjects, usedObjects);
            // Flattens the argument list in place, so ["Sum", [a, b]] becomes ["Sum", a, b]. The
            // caller's list is changed, and afterwards child i is argument i - 1.
            if (childObjects.Count > 1)
            {
                ArrayList functionParameters = (ArrayList)childObjects[1];
                childObjects.RemoveAt(1);
                childObjects.InsertRange(1, functionParameters);
            }

            // Child 0 is read as a string and used as the key into the registry of all functions.
            ParElementInfo functionInfo = UAL.AllFunctions[childObjects[0] as string];
            
            // The three variables record the index of the first fully matching configuration and
            // the configuration whose first type mismatch came latest, with that mismatch
            // position. The error message at the end uses the latter two.
            int validFuncationParamConfigurationIndex = -1;
            ParElementParameterConfiguration partialFunctionParamConfiguration = null;
            int maxValidParamIndex = -1;

            // Argument count after flattening; child 0 is the name, so it is excluded.
            int given = childObjects.Count - 1;

            // doesCountMatch becomes true once any configuration has the same count.
            // doesTypesMatch ends as the result for the last configuration with that count that
            // was checked.
            bool doesCountMatch = false;
            bool doesTypesMatch = false;
            for (int configIndex = 0; configIndex < functionInfo.ParameterConfigurations.Count; configIndex++)
            {
                if (given == functionInfo.ParameterConfigurations[configIndex].Parameters.Count)
                {
                    doesCountMatch = true;
                    doesTypesMatch = false;
                    // With zero arguments there is nothing to type check, so a zero-parameter
                    // configuration matches at once.
                    if (given == 0)
                    {
                        doesTypesMatch = true;
                    }
                    else
                    {
                        for (int paramIndex = 0; paramIndex < functionInfo.ParameterConfigurations[configIndex].Parameters.Count; paramIndex++)
                        {
                            ParameterInfo funcParam = functionInfo.ParameterConfigurations[configIndex].Parameters[paramIndex];
                            // Reset to true for each parameter, so it stays true only when the
                            // inner loop runs to the end without a mismatch.
                            doesTypesMatch = true;
                            if (!funcParam.Type.DoesMatch(childObjects[paramIndex + 1]))
                            {
                                // Keeps the configuration whose first mismatch is furthest along.
                                // For example, if A fails at parameter 0 and B fails at parameter
                                // 2, B is reported. On a tie the earlier configuration is kept,
                                // because the test is strictly greater.
                                if (partialFunctionParamConfiguration == null)
                                {
                                    partialFunctionParamConfiguration = functionInfo.ParameterConfigurations[configIndex];
                                    maxValidParamIndex = paramIndex;
                                }
                                else if (paramIndex > maxValidParamIndex)
                                {
                                    partialFunctionParamConfiguration = functionInfo.ParameterConfigurations[configIndex];
                                    maxValidParamIndex = paramIndex;
                                }
                                doesTypesMatch = false;
                                break;
                            }
                        }
                    }
                    // The first full match wins, so the order of ParameterConfigurations decides
                    // between configurations that accept the same arguments.
                    if (doesTypesMatch)
                    {
                        validFuncationParamConfigurationIndex = configIndex;
                        break;
                    }
                }
            }

            // The count error reports the number of arguments given, not any expected count.
            if (!doesCountMatch)
            {
                return new AssemblyResult(node, BuildMessage.InvalidFunctionParameterCount(functionInfo.Name, childObjects.Count - 1));
            }

            // Reached only when some configuration had the right count but none matched. The
            // message gives the expected type at the furthest mismatch and the literal type of the
            // argument at that position, offset by one for the name.
            if (!doesTypesMatch)
            {
                return new AssemblyResult(node, BuildMessage.InvalidFunctionParameterType(functionInfo.Name, partialFunctionParamConfiguration.Parameters[maxValidParamIndex].Type.Name, LiteralTypes.GetFromInstance(childObjects[maxValidParamIndex + 1])));
            }

            ParElementParameterConfiguration selectedParameterConfiguration = functionInfo.ParameterConfigurations[validFuncationParamConfigurationIndex];
            // The provider name is lowercased before the lookup. A configuration listed as
            // unsupported for the current connection's provider is rejected using the provider's
            // friendly name.
            if (selectedParameterConfiguration.UnsupportedProviders.ContainsKey(this.dimension.ParentDataSource.ParentConnection.UalProviderName.ToLower()))
            {
                return new AssemblyResult(node, BuildMessage.ParamConfigurationNotSupportedByProvider(functionInfo.Name, this.dimension.ParentDataSource.ParentConnection.UalProviderFriendlyName));
            }

            // A new function object is created for each call, so assigned parameters are never
            // shared between parse trees.
            IFunction function = functionInfo.GetFunctionObject();
            //assign parameters and bind dependencies

            for (int parameterIndex = 1; parameterIndex < childObjects.Count; parameterIndex++)
            {
                object parameter = null;

                // Whether to use Assign or AssignWrappers is decided from the original argument's
                // type.
                bool isWrapper = childObjects[parameterIndex] is IAssignableWrapper;

                parameter = childObjects[parameterIndex] as IAssignable;

                // A slicer argument is wrapped in a Set and then bound through the wrapper path.
                if (parameter is ISlicer)
                {
                    parameter = new Set(parameter as ISlicer);
                    isWrapper = true;
                }

                // Argument i maps to parameter i - 1 of the selected configuration and is bound by
                // its parameterized name, not by position.
                string parameterName = functionInfo.ParameterConfigurations[validFuncationParamConfigurationIndex].Parameters[parameterIndex - 1].ParameterizedParameterName;

                if (!isWrapper)
                {
                    function.Parameters[parameterName].Assign(parameter as IAssignable);
                }
                else
                {
                    function.Parameters[parameterName].AssignWrappers(parameter as IAssignableWrapper);
                }
            }
            // Runs after all given arguments are bound, so only parameters still unassigned
            // receive defaults.
            function.AssignDefaultsToUnassignedParameters();

            AssemblyResult result = null;

            // A shortcut is evaluated immediately against this node, and its result, which may be
            // an error, is returned instead of the function object.
            if (function is IShortcut)
            {
                result = (function as IShortcut).Evaluate(node);
                return result;
            }
            else
            {
                return new AssemblyResult(function);
            }
        }

        #endregion Public Methods

        #endregion Methods
    }
}
