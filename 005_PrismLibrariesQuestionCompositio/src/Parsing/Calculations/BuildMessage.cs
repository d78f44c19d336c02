/*
 * Describes one problem found while building a calculation: the parse tree node involved, the
 * character span it covers, the text and the message type. The internal constructor fixes all of
 * these, and they are exposed only through getters. The static helpers only compose message text
 * by joining their arguments into fixed sentences, and callers pass that text to the constructor.
 * In the document, CalcParseTree's traversal creates instances of type BuildError, taking the
 * offsets from the erroneous node's first and last tokens. BuildMessageCollection stores the
 * messages and searches them by offset.
 */
using System; 

using Prism.Runtime.Common.Parsing;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
	/// <summary>
	/// Represents a message produced by the parsing / building of a calculation.
	/// </summary>
	public class BuildMessage
	{	
		/// <summary>
		/// May be null, since the constructor does not check it; for root-level errors the tree's
		/// first node is passed with both offsets set to 0.
		/// </summary>
		private ParseTreeNode node;

		/// <summary>
		/// Start and end are inclusive character indices into the expanded formula text. Example:
		/// the traversal sets end to the last token's offset plus its length minus one, so a single
		/// token of length 5 at offset 4 gives 4 and 8.
		/// </summary>
		private int messageStartOffset;

		/// <summary>
		/// BuildMessageCollection matches an offset when StartOffset &lt;= offset &lt;= EndOffset,
		/// so this value must be the last covered index, not one past it.
		/// </summary>
		private int messageEndOffset;

		private string message;

		private BuildMessageTypes messageType;

		/// <summary>
		/// Helpers from here on return plain strings and create no BuildMessage; arguments are
		/// inserted verbatim, with no escaping of quotes inside them.
		/// </summary>
		internal static string UnknownMetadataIdentifier(string metadataIdentifier) {
			return "Unrecognized metadata identifier '" + metadataIdentifier + "'.";
		}

		internal static string MemberOrSlicerInMeasuredValue() {
			return "Error in Measured Value definition:  Measured Values may only contain Members.";
		}

		internal static string DimensionAlreadyUsedInMeasuredValue(string dimensionUniqueName) {
			return "Error in Measured Value definition:  A dimension (" + dimensionUniqueName + ") is used more than once in a single Measured Value definition.";
		}

		internal static string  MetadataObjectAlreadyUsedInMeasuredValue(string metadataUniqueName) {
			return "Error in Measured Value definition:  Element (" + metadataUniqueName + ") already used in Measured value definition.";
		}

		internal static string MeasureAlreadyUsedInMeasuredValue(string measureUniqueName) {
			return "Error in Measured Value definition:  Cannot use more than one measure (" + measureUniqueName + ") in a single Measured Value definition.";
		}

		internal static string InvalidFunctionParameterType(string functionName, string expectedType, string actualType){
			return "Error in function definition (" + functionName + "): Expecting parameter of type '" + expectedType + "' but found '" + actualType + "'."; 
		}

		internal static string MemberAtUpperMostLevelHasNoAncestor(string functionName, string memberName){
			return "Error in function definition (" + functionName + "): The member expression '" + memberName + "' has no ancestors, as it belongs to the topmost level in a dimension.";
		}

		internal static string ReferenceFunctionAppliedOnWrongType(string functionName, string expectedType, string actualType){
			return "Error in reference function application (" + functionName + "): Function should be applied on type '" + expectedType + "' but was applied on '" + actualType + "'.";
		}

		internal static string InvalidFunctionParameterCount(string functionName, int actualParameterCount){
			// The count is formatted with ToString, so a call with function name F and 3 yields:
			// Function 'F' does not accept 3 parameter(s).
			return "Error in function declaration: Function '" + functionName + "' does not accept " + actualParameterCount.ToString() + " parameter(s).";
		}

		internal static string TypeMismatch(string expectedType, string actualType){
			return "Type mismatch.  Expected type: '" + expectedType + "'.  Actual type: '" + actualType + "'.";
		}


		internal static string NotATimeDimension(string dimensionName){
			return "Dimension  '" + dimensionName + "' is not defined as a time dimension.";
		}
		
		internal static string FunctionDoesNotSupportDimensionType(string functionName, string expectedType){
			return "Function '" + functionName + "' only accepts dimensions of type " + expectedType;
		}

		internal static string MembersMustBelongToTheSameDimension(string member1, string member2){
			return "Members '" + member1 + "' and '" + member2 + "' must belong to the same dimension.";
		}

		internal static string MembersMustBelongToTheSameLevel(string member1, string member2) {
			return "Members '" + member1 + "' and '" + member2 + "' must belong to the same level.";
		}

		internal static string NotTheRightTimeLevelType(string dimension, string levelType){
			return "Dimension '" + dimension + "' does not contain a level defined as '" + levelType + "'.";
		}

		internal static string AbsoluteOperatorOnlyOnSlicer(string actualType){
			return "Operator may only be applied on Slicers.";
		}

		internal static string InvalidNumericSign(string sign){
			return "Error in numeric exression definition:  Invalid numeric sign '" + sign + "'.  Numeric expression may only be positive (+) or negative (-).";
		}

		/// <summary>
		/// The dimension argument is dereferenced for its UniqueName, so passing null throws
		/// NullReferenceException.
		/// </summary>
		internal static string DimensionMustAppearInMeasuredValue(IDimension dimension){
			return "Error in Measured Value definition:  Formula is bound to dimension '" + dimension.UniqueName + "' but this dimension is not explicitly represented in the Measured Value.";
		}

		internal static string EmptyMemberSlicer() {
			return "Error in Member Slicer definition: Member Slicer must contain at least one member.";
		}

		internal static string MultipleDimensionsInMemberSlicer() {
			return "Error in Member Slicer definition: All members of a Member Slicer must belong to the same dimension.";
		}

		internal static string FunctionNotSupportedByProvider(string functionName, string providerName) {
			return "Function '"+ functionName +"' is not supported by provider '" + providerName + "'.";
		}

		internal static string ParamConfigurationNotSupportedByProvider(string functionName, string providerName) {
			return "You cannot use the function '" + functionName + "' this way when working against a database of type '" + providerName + "'.";
		}

		/// <summary>
		/// Values are stored as given with no range checks, so a caller can pass a start greater
		/// than the end; the collection's offset search would then never match this message.
		/// </summary>
		internal BuildMessage(BuildMessageTypes messageType, ParseTreeNode node, int startOffset, int endOffset, string message){
			this.node = node;
			messageStartOffset = startOffset;
			messageEndOffset = endOffset;
			this.message = message;
			this.messageType = messageType;
		}

		/// <summary>
		/// Gets the parse tree node that caused the build message.
		/// </summary>
		public ParseTreeNode Node{
			get {
				return node;
			}
		}
		/// <summary>
		/// Gets the index of the first character of the text string analyzed by the parser that produced this exception.
		/// </summary>
		public int StartOffset {
			get {
				return messageStartOffset;
			}
		}
		/// <summary>
		/// Gets the index of the last character of the text string analyzed by the parser that produced this exception.
		/// </summary>
		public int EndOffset {
			get{
				return messageEndOffset;
			}
		}
		/// <summary>
		/// Gets parser's message description.
		/// </summary>
		public string Message {
			get{
				return message;
			}
		}
		/// <summary>
		/// Gets the type of the message.
		/// </summary>
		public BuildMessageTypes MessageType {
			// BuildMessageCollection.Add reads this and sets ContainsErrorMessages when it equals
			// BuildError; other types do not affect that flag.
			get{
				return messageType;
			}
		}
	}
}
