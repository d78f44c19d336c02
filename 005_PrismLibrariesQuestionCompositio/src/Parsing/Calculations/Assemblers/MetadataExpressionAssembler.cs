using System;
using System.Text;
using System.Collections;

using Prism.Runtime.Common.Parsing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;


namespace Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers
{
    /// <summary>
    /// Assembles metadata expressions into a single rebindable type.  Handles context
    /// boundaries of metadata references placed within square brackets.  
    /// 
    /// Does not create a new type derived from MetadataExpression unless referenced 
    /// object can not be bound.
    /// </summary>
    internal class MetadataExpressionAssembler : AssemblerBase
    {
        /// <summary>
        /// Collection of objects that are valid for this formula
        /// and bound to a specific run time object.
        /// </summary>
        protected BoundObjectCollection boundObjectsDefinitions;


        /// <summary>
        /// Initializes the assembler with the required data source and 
        /// objects definitions to build an assembly result.
        /// </summary>
        /// <param name="dataSource">
        /// The data source to retrieve object definitions from.
        /// </param>
        /// <param name="boundObjectsDefinitions">
        /// Collection of validly defined objects to consult.
        /// </param>
        public MetadataExpressionAssembler(DataSource dataSource, BoundObjectCollection boundObjectsDefinitions) :
            base(dataSource)
        {
            // Bound definitions are consulted before any lookup in the data source.
            this.boundObjectsDefinitions = boundObjectsDefinitions;
        }


        /// <summary>
        /// Binds a <see cref="MetadataExpression"/> to a run-time metadata object.
        /// </summary>
        /// <param name="node">The node that is being assembled</param>
        /// <param name="childObjects">A list of objects that is the assembling result of the node child nodes</param>
        /// <param name="boKey"></param>
        /// <param name="boObj"></param>
        /// <returns></returns>
        private AssemblyResult BindMetadataExpressionToObject(ParseTreeNode node, ArrayList childObjects, out string boKey, out object boObj)
        {
            // Two forms are built: complete "[a].[b]" and bound "a.b". Both are lowered, so
            // lookups ignore case.
            StringBuilder completeIdentifier = new StringBuilder();
            StringBuilder boundIdentifier = new StringBuilder();


            completeIdentifier.Append("[" + childObjects[0].ToString() + "]");			
            boundIdentifier.Append(childObjects[0].ToString());
            string ownerDimension = childObjects[0].ToString();

            // identifiers holds every part after the first; for [Time].[Year] it is {"Year"}, and
            // it is empty for a single name.
            string[] identifiers = new string[childObjects.Count - 1];

            for (int i = 1; i < childObjects.Count; i++)
            {
                completeIdentifier.Append("." + "[" + childObjects[i].ToString() + "]");
                boundIdentifier.Append("." + childObjects[i].ToString());
                identifiers[i - 1] = childObjects[i].ToString();
            }

            string completeIdentifierString = completeIdentifier.ToString().ToLower();
            string boundIdentifierString = boundIdentifier.ToString().ToLower();
            AssemblyResult result = null;
            object obj = null;

            boKey = null;
            boObj = null;


            //If a bo key is bound for this metadata expression, prefer that
            //rather than runtime lookup
            if (boundObjectsDefinitions.Contains(boundIdentifierString))
            {
                obj = boundObjectsDefinitions[boundIdentifierString];
				boObj = obj;
                boKey = boundIdentifierString;
                
                //Bug fix:  Support possible scenario: [Selected Dimension].[Level]
                if (obj is IDimension)
                {
                    IDimension dim = boundObjectsDefinitions[boundIdentifierString] as IDimension;                   
                    
                    // A dimension that is not real is passed to FindRealDimension before use; the
                    // same instance is returned, not a replacement.
                    if (!dim.IsRealDimension)
                    {
                        dataSource.FindRealDimension(dim);
                        obj = dim;
                    }
                }

               result = new AssemblyResult(obj);                
            }
            else if(boundObjectsDefinitions.Contains(completeIdentifierString))
            {
                obj = boundObjectsDefinitions[completeIdentifierString];
				boObj = obj;
                boKey = completeIdentifierString;
                
                //Bug fix:  Support possible scenario: [Selected Dimension].[Level]
                if (obj is IDimension)
                {
                    IDimension dim = boundObjectsDefinitions[completeIdentifierString] as IDimension;                   
                    
                    if (!dim.IsRealDimension)
                    {
                        dataSource.FindRealDimension(dim);
                        obj = dim;
                    }
                }

               result = new AssemblyResult(obj);                
            }
                
            else if (dataSource.Dimensions.Contains(completeIdentifierString))
                result = new AssemblyResult(dataSource.Dimensions[completeIdentifierString]);
			
            else if (dataSource.MeasureDimensions.Contains(completeIdentifierString))
                result = new AssemblyResult(dataSource.MeasureDimensions[completeIdentifierString]);

            else if (dataSource.MeasureDimensions[0].LastLevel.Members.Contains(completeIdentifierString))
                result = new AssemblyResult(dataSource.MeasureDimensions[0].LastLevel.Members[completeIdentifierString]);
			
            else if (identifiers.Length > 0)
            {
				// For a multi-part name, a level is tried before a member, so a level wins when
				// both share the path.
				ILevel level = dataSource.FindLevelByNamePath(ownerDimension,identifiers); 
                obj = level;
                if (level != null)
                    result = new AssemblyResult(obj);
                else
                {
                    IMember memb = dataSource.FindMemberByNamePath(ownerDimension, identifiers); 
                    obj = memb;
                    if (memb != null)
                    {
                        result = new AssemblyResult(obj);
                    }
                    else
                    {
                        result = new AssemblyResult(node, BuildMessage.UnknownMetadataIdentifier(node.Text));
                    }
                }
            }
            else
            {
                // here, we are trying to bind a measure when the "[Measure].[measurename]"
                // syntax is not employed.				
                obj = dataSource.FindMeasureByCaption(boundIdentifierString);

                if (obj != null || (obj = dataSource.FindMeasureByCaption(completeIdentifierString)) != null)
                {
                    // A caption shared by several measures is ambiguous and is reported as
                    // unknown; only exactly one match binds.
                    MemberReadOnlyCollection ms = obj as MemberReadOnlyCollection;

                    if (ms.Count == 1)
                        result = new AssemblyResult(ms[0]);
                    else
                        result = new AssemblyResult(node, BuildMessage.UnknownMetadataIdentifier(node.Text));
                }
                else
                    result = new AssemblyResult(node, BuildMessage.UnknownMetadataIdentifier(node.Text));
            }


            //bug fix: LocalReport #433
            //If a measure was referenced in the [Measure].[Measure name], the MemberSet will have the
            //measure it references as first parameter of a RangeSlicer, but the Slicer will not have its
            //UseDimensionalScope property correctly set, assume the metadata definition comes from outside
            //Because of that, the slicer will try to recursively resolve its operands and that could fail with
            //an exception.
            if (result.Object is ISet)
            {
                ISet set = result.Object as ISet;
                set.Slicer.UseDimensionalScope = true;

                if (set.Slicer is RangeSlicer)
                {
                    RangeSlicer slicer = set.Slicer as RangeSlicer;

                    // A range whose two bounds have the same expression collapses to that single
                    // bound, for example a measure referenced as [Measure].[Name].
                    if (slicer.Parameters[0].IsAssigned && slicer.Parameters[1].IsAssigned &&
                        ((slicer.Parameters[0].Value.AsIAssignable as IUalExpression).ToExpression() ==
                         (slicer.Parameters[1].Value.AsIAssignable as IUalExpression).ToExpression()))
                    {
                        result = new AssemblyResult(slicer.Parameters[0].Value.AsIAssignable);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Assembles several objects to build either a UalComputedValue object or a 
        /// LoopComputedValue.
        /// </summary>
        /// <param name="node">
        /// The root node of the parsing tree representing this object grammar.
        /// </param>
        /// <param name="childObjects">
        /// The objects representing child nodes.
        /// </param>
        /// <param name="usedObjects">
        /// Collection of objects referenced by this formula.
        /// </param>
        /// <returns></returns>
        public override AssemblyResult Assemble(ParseTreeNode node, ArrayList childObjects, BoundObjectCollection usedObjects)
        {
            // Base assembly runs first, before any binding.
            base.Assemble(node, childObjects, usedObjects);

            AssemblyResult result = null;			
			
            // Functions pass through unchanged, and a string starting with '@' becomes a parameter
            // placeholder; neither is recorded in usedObjects.
            if (childObjects[0] is IFunction)
                result = new AssemblyResult(childObjects[0]);
            else if (childObjects[0] is string && ((string)childObjects[0]).Length > 0 && ((string)childObjects[0])[0] == '@')
                result = new AssemblyResult(new AssignablesPlaceholder((string)childObjects[0]));
            else
            {
				string boKey;
				object boObj;
				
                result = BindMetadataExpressionToObject(node, childObjects, out boKey, out boObj);

                // Only objects bound from definitions are recorded, once per key; data-source
                // lookups leave usedObjects untouched.
                if (boKey!=null && !usedObjects.Contains(boKey))
                	usedObjects.Add(boKey, boObj);
            }

            return result;
        }
    }
}
