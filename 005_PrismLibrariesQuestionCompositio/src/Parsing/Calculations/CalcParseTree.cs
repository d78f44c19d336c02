using System;
using System.Collections;
using System.Collections.Generic;

using Prism.Runtime.Common.Lexing;
using Prism.Runtime.Common.Parsing;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Libraries.QuestionComposition.Parsing.Calculations.Assemblers;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
	/// <summary>
	/// Represents a parse tree for calculation definition.
	/// </summary>
	public class CalcParseTree : ParseTree
	{
		private CalcTokenizer tokenizer;
		private BuildMessageCollection messages;
		private DataSource dataSource;
		private IDimension dimension;
		private FormulaString formulaString;

		private BoundObjectCollection boundObjectsDefinitions;

		private CalcParseTreeNodeAssemblerFactory assemblerFactory = null;

		/// <summary>
		/// Assembles a parse tree node.
		/// </summary>
		/// <param name="node">The parse tree node to assemble.</param>
		/// <param name="messages">Collection of build messages that will be updated if assembling the node fails.</param>
		/// <param name="usedObjects">Objects used by this node to build it's formula.</param>
		/// <returns>If assembling succeeds, the object that was created, otherwise null.</returns>
		private object Traverse(ParseTreeNode node, BuildMessageCollection messages, BoundObjectCollection usedObjects) {

			//Get the assembler for the given node
            IParseTreeNodeAssembler assembler = assemblerFactory.GetAssembler(node.Name);

			//Initialize the container for the childNodes objects
			ArrayList childObjects = new ArrayList(node.ChildNodes.Count);

			//Process the child nodes and save the assembly objects
			for(int i = 0; i < node.ChildNodes.Count; i++) {
				//Process a child node
                object childObject = Traverse(node.ChildNodes[i], messages, usedObjects);

                //if the child failed to process, processing has failed
				if(childObject == null) {
					// The first failing child ends the walk. Its message has already been
					// recorded, and later siblings are never assembled.
					return null;
				}

				//if the child was processed successfully, add its assembly object to the container
				childObjects.Add(childObject);
			}

			//If we made it this far, all the child nodes were process.
			//Now we can assemble this node

			AssemblyResult asse = assembler.Assemble(node, childObjects, usedObjects);
			if(asse.Success) {
				return asse.Object;
			} else {
				//build error occured
				int l = tokenizer.Tokens[asse.ErroneousNode.TokenStartIndex].Offset;
				// End offset is inclusive: a token at offset 10 with text "Sales" ends at 14.
				int k = tokenizer.Tokens[asse.ErroneousNode.TokenEndIndex].Offset + tokenizer.Tokens[asse.ErroneousNode.TokenEndIndex].Text.Length - 1;
				
				messages.Add(new BuildMessage(BuildMessageTypes.BuildError, asse.ErroneousNode, l, k, asse.ErrorMessage));
				return null;
			}
		}

		/// <summary>
		/// Keeps the tokenizer so that Traverse can turn token indexes back into text offsets.
		/// </summary>
		internal bool Parse(CalcTokenizer tokenizer) {
			this.tokenizer = tokenizer;
			return base.Parse(tokenizer.Tokens);
		}
		
		/// <summary>
		/// Parses a calculation string
		/// </summary>
		/// <param name="formula">A FormulaString containing the calculation string to parse.</param>
		public bool Parse(FormulaString formula) {
			tokenizer = null;
			if(formula == null) { throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("formula")); }
			CalcTokenizer formulaTokenizer = new CalcTokenizer();
			formulaTokenizer.Insert(0, formula.ExpandedValue);
			bool retVal = Parse(formulaTokenizer);
			return retVal;
		}
		/// <summary>
		/// Parses and Builts a calculation string.
		/// </summary>
		/// <param name="dataSource">The calculation string's data source.</param>
		/// <param name="dimension">The calculation string's default measures dimension.</param>
		/// <param name="formula">The calculation string.</param>
		/// <returns>A CalculationFormula built from calculation string.</returns>
		public CalculationFormula Build(DataSource dataSource, IDimension dimension, FormulaString formula) {
			tokenizer = null;
			if(dataSource == null) { throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("dataSource")); }
			if(formula == null) { throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("formula")); }
			// A null dimension falls back to the first measure dimension, so the data source must
			// have at least one.
			if(dimension == null) { dimension = dataSource.MeasureDimensions[0]; }
			tokenizer = formula.Tokenizer;
			this.formulaString = formula;
			this.dataSource = dataSource;
			this.dimension = dimension;
			this.BuildMessages.Clear();
			// The factory is created before parsing so that it sees the current definitions and
			// dimension.
			assemblerFactory = new CalcParseTreeNodeAssemblerFactory(this.dataSource, this.dimension, boundObjectsDefinitions);
			bool result = Parse(formula);
			if(result == true) {
				BoundObjectCollection boundObjects = new BoundObjectCollection();
				// Used objects are gathered into a fresh collection for each build and then copied
				// onto the result.
				object o = Traverse(Nodes[0], messages, boundObjects);
				if(o == null) {
					return null;
				} else {
					o = WrapRootInMeasuredValue(o);
					INumericExpression expression = o as INumericExpression;
					// When o is not an INumericExpression, the expression passed here is null.
					CalculationFormula caca = new CalculationFormula(this.dimension, formula.ExpandedValue, expression);
					caca.BoundObjects.AddRange(boundObjects);
					return caca;
				}
			}
			return null;
		}
		/// <summary>
		/// Initializes a new instance of the CalcParseTree class.
		/// </summary>
		public CalcParseTree()
			: base(new CalcParseTreeManifest().Parser) {
			messages = new BuildMessageCollection();
			dataSource = null;
			boundObjectsDefinitions = new BoundObjectCollection();
			formulaString = null;
			tokenizer = null;
			assemblerFactory = null;
		}
		/// <summary>
		/// Initializes a new instance of the CalcParseTree class.
		/// </summary>
		/// <param name="dataSource">The CalcParseTree's Datasource.</param>
		public CalcParseTree(DataSource dataSource)
			: base(new CalcParseTreeManifest().Parser) {
			if(dataSource == null) { throw new ArgumentNullException("dataSource"); }
			this.dataSource = dataSource;
			this.dimension = dataSource.MeasureDimensions[0];
			messages = new BuildMessageCollection();
			boundObjectsDefinitions = new BoundObjectCollection();
			formulaString = new FormulaString(this);
			assemblerFactory = new CalcParseTreeNodeAssemblerFactory(this.dataSource, this.dimension, boundObjectsDefinitions);


		}
		/// <summary>
		/// Parses the CalcParseTree's formula string.
		/// </summary>
		/// <returns>true if the parse operation is successfull, otherwise false.</returns>
		public bool Parse() {
			if(formulaString == null) {
				throw new ArgumentNullException("formulaString");
			}
			tokenizer = new CalcTokenizer();
			tokenizer.Insert(0, this.FormulaString.ExpandedValue);
			return base.Parse(tokenizer.Tokens);
		}
		/// <summary>
		/// Parses and Builts a calculation string.
		/// </summary>
		/// <returns>A CalculationFormula built from calculation string or null if build fails.</returns>
		public CalculationFormula Build() {
			// Old messages are cleared first, so ContainsErrorMessages reflects only this build.
			BuildMessages.Clear();
			bool result = Parse();
			if(!result) {
				return null;
			}

			assemblerFactory = new CalcParseTreeNodeAssemblerFactory(dataSource, dimension, boundObjectsDefinitions);
			BoundObjectCollection boundObjects = new BoundObjectCollection();
			object o = Traverse(Nodes[0], messages, boundObjects);
			if(o == null) {
				return null;
			} 

			o = WrapRootInMeasuredValue(o);
			if(o is AssignablesPlaceholder) {
			    // These root errors have no real text span, so both offsets are 0.
			    this.BuildMessages.Add(new BuildMessage(BuildMessageTypes.BuildError, Nodes[0], 0,0, "You cannot define a place-holder as formula root."));
				return null;
			} else if(o is IDimension) {
				this.BuildMessages.Add(new BuildMessage(BuildMessageTypes.BuildError, Nodes[0], 0,0, "You must place a dimension in an aggregation function."));
				return null;
			}

			INumericExpression expression = o as INumericExpression;
			CalculationFormula formula = new CalculationFormula(dimension, this.FormulaString.ExpandedValue, expression);
			
			for(int i = 0; i < boundObjects.Count; i++) {
				string key = boundObjects.GetKey(i);
				object value = boundObjects[i];
				formula.BoundObjects.Add(key, value);
			}

			return formula;
		}
		/// <summary>
		/// Members, slicers and sets at the root are wrapped in a MeasuredValue so the formula
		/// always gets a numeric expression. Any other object is returned as it is.
		/// </summary>
		private static object WrapRootInMeasuredValue(object o) {
			if(o is IMemberExpression) {
				o = MeasuredValue.CreateFromMember(o as IMemberExpression);
			} else if(o is ISlicer) {
				MeasuredValue mv = new MeasuredValue();
				mv.Parameters[1].Value.Append(o as ISlicer);
				o = mv;
			} else if (o is ISet) {
				MeasuredValue mv = new MeasuredValue();
				mv.Parameters[1].Value.AppendWrapper(o as ISet);
				o = mv;
			}
			return o;
		}
		/// <summary>
		/// Gets a CalcParseTree's BuildMessages.
		/// </summary>
		public BuildMessageCollection BuildMessages {
			get { return messages; }
		}
		/// <summary>
		/// Gets a CalcParseTree's DataSource.
		/// </summary>
		public DataSource DataSource {
			get { return dataSource; }
		}
		/// <summary>
		/// Gets a CalcParseTree's formula string.
		/// </summary>
		public FormulaString FormulaString {
			get { return formulaString; }
		}

		/// <summary>
		/// Gets or sets a collection containing definitions for objects to be bound to this parse tree. 
		/// </summary>
		public BoundObjectCollection BoundObjectDefinitions {
			get { return boundObjectsDefinitions; }
			set { if(value != null) boundObjectsDefinitions = value; }
		}

		/// <summary>
		/// Rebuilds the tree on every call, which also clears BuildMessages.
		/// </summary>
		public ParsedElementInfo GetMeasuredValueAt(int offset){
			if(offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if(offset >= this.FormulaString.ExpandedValue.Length)
				throw new ArgumentOutOfRangeException("offset");
			this.Build();
			Token t = this.Tokens.FindTokenAt(offset);
			int tokenindex = this.Tokens.IndexOf(t);
			ParseTreeNodeCollection nodes = this.Nodes.FindNodesByTokenIndexRecursive(tokenindex);
		    ParseTreeNode realNode = null;
			// Uses the first "Measured Value" or "Metadata Expression" expression node in the
			// order the collection returns.
			for(int i = 0; i < nodes.Count; i++){
				if(nodes[i].NodeType == ParseTreeNodeTypes.ValidNode){
					if(nodes[i].Name == "Measured Value"){
						realNode = nodes[i];
						break;
					} else if (nodes[i].Name == "Metadata Expression"){
						realNode = nodes[i];
						break;
					}
				}
			}
			if(realNode == null)
				return null;
			MeasuredValue mv = null;
			// Re-assembles only that subtree, into throwaway message and object collections, so
			// the tree's own state is left alone.
			object result = this.Traverse(realNode, new BuildMessageCollection(), new BoundObjectCollection());
			if(result is MeasuredValue){
				mv = result as MeasuredValue;
			}else if (result is IMemberExpression){
				IMemberExpression me = result as IMemberExpression;
				mv = new MeasuredValue();
				// Only a member of a measure dimension becomes a MeasuredValue; other members give
				// null.
				if(me.ParentDimension.DimensionType == DimensionTypes.Measure)
					mv.Parameters["Measured Value Measure"].Assign(me);
				else 
					mv = null;
			}else {
				mv = null;
			}

			if(mv == null) return null;
			int start = this.Tokens[realNode.TokenStartIndex].Offset;
			int end = this.Tokens[realNode.TokenEndIndex].Offset + this.Tokens[realNode.TokenEndIndex].Text.Length - 1;
			int objIndex;
			// objIndex is the node's position among its parent's children, or -1 for the root.
			if(realNode.ParentNode == null)
				objIndex = -1;
			else 
				objIndex = realNode.ParentNode.ChildNodes.IndexOf(realNode);
			// The length is the inclusive span, end - start + 1.
			return new ParsedElementInfo(start,end-start+1, objIndex, mv); 
		}

		public ParsedElementInfo GetBoundObjectAt(int offset){
			if(offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if(offset >= this.FormulaString.ExpandedValue.Length)
				throw new ArgumentOutOfRangeException("offset");
			this.Build();
			Token t = this.Tokens.FindTokenAt(offset);
			int tokenindex = this.Tokens.IndexOf(t);
			ParseTreeNodeCollection nodes = this.Nodes.FindNodesByTokenIndexRecursive(tokenindex);
			ParseTreeNode realNode = null;
			for(int i = 0; i < nodes.Count; i++){
				if(nodes[i].NodeType == ParseTreeNodeTypes.ValidNode && 
					this.BoundObjectDefinitions.Contains(nodes[i].Text))
				{
					realNode = nodes[i];
					break;
				}
			}
			if(realNode == null)
				return null;
			// The indexer does not lower-case, so this only works when the node text is already
			// lower-case.
			object boundObject = this.BoundObjectDefinitions[realNode.Text];
			int start = this.Tokens[realNode.TokenStartIndex].Offset;
			int end = this.Tokens[realNode.TokenEndIndex].Offset + this.Tokens[realNode.TokenEndIndex].Text.Length - 1;
			int objIndex;
			if(realNode.ParentNode == null)
				objIndex = -1;
			else 
				objIndex = realNode.ParentNode.ChildNodes.IndexOf(realNode);
			return new ParsedElementInfo(start, end-start+1, objIndex, boundObject); 
		}

		/// <summary>
		/// Given a character index within a string, figues out if there is a function somewhere in the parse tree that owns the specified character.
		/// if so, its definition and position are returned. Otherwise, the method returns null.
		/// </summary>
		/// <param name="offset">A character index in the string of which the parse tree was built.</param>
		/// <returns>The function's definition and position.</returns>
		public ParsedElementInfo GetFunctionInfoAt(int offset){
			if(offset < 0)
				throw new ArgumentOutOfRangeException("offset");
			if(offset >= this.FormulaString.ExpandedValue.Length)
				throw new ArgumentOutOfRangeException("offset");
			this.Build();
			Token t = this.Tokens.FindTokenAt(offset);
			int tokenindex = this.Tokens.IndexOf(t);
			ParseTreeNodeCollection nodes = this.Nodes.FindNodesByTokenIndexRecursive(tokenindex);  //gets the nodes in the path from root to node
			ParseTreeNode realNode = null;
			// Stops at Count - 1 because nodes[i + 1] is read. The last matching node wins, so the
			// innermost enclosing function is picked, unless the cursor lies on its name.
			for(int i = 0; i < nodes.Count -1; i++){
				if(nodes[i].Name=="Function" && nodes[i+1].Name!="Function Name"){
					realNode = nodes[i];
				}
			}
			if(realNode == null){
				return null;
			}
			
			ParseTreeNode namenode = realNode.ChildNodes.FindNodeByTokenIndex(tokenindex);
			// ChildNodes[0] is taken to be the function name node.
			ParElementInfo function = UAL.AllFunctions[realNode.ChildNodes[0].Text];
            
			int start = this.Tokens[realNode.TokenStartIndex].Offset;
			// The end offset adds the length of the function's last token to its position.
			int end = this.Tokens[realNode.TokenEndIndex].Offset + this.Tokens[realNode.TokenEndIndex].Text.Length - 1;
			// Subtracts 1 for the name child, so the first argument gets index 0 and the name gets
			// -1.
			int objIndex = realNode.ChildNodes.IndexOf(namenode) - 1;
			return new ParsedElementInfo(start, end-start+1, objIndex,realNode); 
		}
	}
}
