/*
 * Defines one state in a SemanticParser's graph: a name and the changers leading out of it, plus
 * either a nested parser to run on entry or a flag saying whether accepting a single token here
 * creates a node.
 */
namespace Prism.Runtime.Common.Parsing
{
	#region Namespaces.
	using System;
	using Prism.Runtime.Base.Exceptions;
	#endregion

	/// <summary>
	/// Summary description for SemanticParserState.
	/// </summary>
	public class SemanticParserState
	{
		private string							stateName;
		private SemanticParser					stateSubParser;
		private bool							stateCreatesParseTreeNode;
		private SemanticParserStateChangerCollection	stateChangers;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SemanticParserState(string stateName)
			:this(stateName, true)
		{
		}

		/// <summary>
		/// A null name throws ArgumentException; changers start empty and are added through
		/// StateChangers.
		/// </summary>
		public SemanticParserState(string stateName, bool stateCreatesParseTreeNode)
		{
			// Exceptions.
			if (stateName == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("stateName"));

			// Initialisations.
			this.stateName = stateName;
			this.stateCreatesParseTreeNode = stateCreatesParseTreeNode;
			this.stateChangers = new SemanticParserStateChangerCollection();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public SemanticParserState(string stateName, SemanticParser stateSubParser)
			:this(stateName, false)
		{
			// Exceptions.
			if (stateSubParser == null)
				throw new ArgumentException(GeneralExceptionStrings.ArgumentCannotBeNull("stateSubParser"));

			// Initialisations.
			this.stateSubParser = stateSubParser;
		}

		// Properties.
		public string Name
		{
			get
			{
				return this.stateName;
			}
		}

		public SemanticParser SubParser
		{
			get
			{
				return this.stateSubParser;
			}
		}

		/// <summary>
		/// Read only on the single-token path. A state with a sub-parser is built with false, yet
		/// still yields a node whenever its nested parser succeeds.
		/// </summary>
		public bool CreatesParseTreeNode
		{
			get
			{
				return this.stateCreatesParseTreeNode;
			}
		}

		public SemanticParserStateChangerCollection StateChangers
		{
			get
			{
				return this.stateChangers;
			}
		}
	}
}
