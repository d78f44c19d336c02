/*
 * Builds a set of small token-driven state machines that together recognise calculation formulas,
 * and exposes the top one through Parser. Each SemanticParser gets an initial state. States are
 * linked by SemanticParserStateChanger entries keyed by a token type name, and a parser's
 * SuccessfulStates list marks where input may end. A state built with another parser as its
 * argument stands for a whole sub-expression handled by that parser. That is how numbers, strings,
 * metadata identifiers, functions, member sets and numeric expressions nest inside one another,
 * recursively in the numeric case. The whole graph is wired in the constructor, and the root is
 * the calculation-formula parser.
 */
using System;
using System.Data.OleDb;
using Prism.Runtime.Common.Parsing;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
	/// <summary>
	/// Holds one calculation grammar, built once per instance; every read of Parser on the same
	/// instance returns the same root parser.
	/// </summary>
	internal class CalcParseTreeManifest
	{
		/// <summary>
		/// Root of the grammar, the calculation-formula parser; assigned only as the last step of
		/// the constructor, after every sub-parser it reaches has been wired.
		/// </summary>
		SemanticParser parser;
		
		/// <summary>
		/// All parsers are created first, each with its own empty initial state, so that a state in
		/// one grammar can point at a parser whose transitions are filled in further down, or at
		/// the very parser that contains it.
		/// </summary>
		public CalcParseTreeManifest()
		{
			//The parser starts out in this state.			
			SemanticParserState numberInitialState = new SemanticParserState("numberInitialState");

			//We're going to build a semantic number parser.			
			SemanticParser numberParser = new SemanticParser("Number", numberInitialState, true);

			// Each parser is paired with its own initial state; the transitions live on the
			// states, so these pairs stay empty until their section below adds changers.
			SemanticParserState stringInitialState = new SemanticParserState("stringInitialState");
			SemanticParser stringParser = new SemanticParser("String", stringInitialState);
			SemanticParserState metadataInitialState = new SemanticParserState("metadataInitialState");
			SemanticParser metadataParser = new SemanticParser("Metadata Expression", metadataInitialState, true);
			SemanticParserState absoluteMetadataInitialState = new SemanticParserState("absoluteMetadataInitialState");
			SemanticParser absoluteMetadataParser = new SemanticParser("Absolute Metadata Expression", absoluteMetadataInitialState, true);
			SemanticParserState delimitedMetadataInitialState = new SemanticParserState("delimitedMetadataInitialState");
			SemanticParser delimitedMetadataParser = new SemanticParser("Metadata Expression", delimitedMetadataInitialState, true);
			SemanticParserState undelimitedMetadataInitialState = new SemanticParserState("undelimitedMetadataInitialState");
			SemanticParser undelimitedMetadataParser = new SemanticParser("Metadata Expression", undelimitedMetadataInitialState, true);
			SemanticParserState enclosedMeasuredValueInitialState = new SemanticParserState("enclosedMeasuredValueInitialState");
			SemanticParser enclosedMeasuredValueParser = new SemanticParser("Measured Value", enclosedMeasuredValueInitialState);
			SemanticParserState neInitialState = new SemanticParserState("neInitialState");
			SemanticParser numericExpressionParser = new SemanticParser("Numeric Expression", neInitialState);
			SemanticParserState eneInitialState = new SemanticParserState("eneInitialState");
			// enclosedNumericExpressionParser only accepts a parenthesised expression,
			// numericExpressionParser accepts a bare one, and signedNumericExpressionParser
			// accepts a single operand preceded by an operator token.
			SemanticParser enclosedNumericExpressionParser = new SemanticParser("Numeric Expression", eneInitialState);
			SemanticParserState signedNEInitialState = new SemanticParserState("signedNEInitialState");
			SemanticParser signedNumericExpressionParser = new SemanticParser("Numeric Expression", signedNEInitialState);
			SemanticParserState memberSlicerInitialState = new SemanticParserState("memberSlicerInitialState");
			SemanticParser memberSlicerParser = new SemanticParser("Member Slicer", memberSlicerInitialState);
			SemanticParserState calculationFormulaInitialState = new SemanticParserState("calculationFormulaInitialState");
			SemanticParser calculationFormulaParser = new SemanticParser("Calculation Formula", calculationFormulaInitialState);
			SemanticParserState slicerExpressionInitialState = new SemanticParserState("slicerExpressionInitialState");
			SemanticParser slicerExpressionParser = new SemanticParser("Slicer Expression", slicerExpressionInitialState);
			SemanticParserState functionInitialState = new SemanticParserState("functionInitialState");
			SemanticParser functionParser = new SemanticParser("Function", functionInitialState);
			SemanticParserState functionParametersInitialState = new SemanticParserState("functionParametersInitialState");
			SemanticParser functionParametersParser = new SemanticParser("FunctionParameters", functionParametersInitialState);

			//The purpose of these states are to determine if the user enters a true real number or an integer.
			SemanticParserState digitState = new SemanticParserState("Whole Digit", false);  
			SemanticParserState decimalPointState = new SemanticParserState("Decimal Point", false);
			SemanticParserState decimalDigitState = new SemanticParserState("Decimal Digit", false);

			// Number grammar is an optional run of digits, an optional period, then digits. For
			// 12.5 the trace is DigitToken to digitState, DigitToken looping there, PeriodToken to
			// decimalPointState, and DigitToken to decimalDigitState, which accepts. A leading
			// period as in .5 is also accepted, while 12. stops in decimalPointState, which is not
			// in SuccessfulStates.
			numberInitialState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", digitState));
			numberInitialState.StateChangers.Add(new SemanticParserStateChanger("PeriodToken", decimalPointState));
			digitState.StateChangers.Add(new SemanticParserStateChanger("PeriodToken", decimalPointState));
			digitState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", digitState));

			// After the period only digits can follow, so a second period as in 1.2.3 has no
			// matching changer.
			decimalPointState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", decimalDigitState));
			decimalDigitState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", decimalDigitState));

			// These are the only two accepting states: ending in digitState means an integer,
			// ending in decimalDigitState a real number.
			numberParser.SuccessfulStates.Add(digitState);
			numberParser.SuccessfulStates.Add(decimalDigitState);

			// String grammar is a quote, one StringToken, then a closing quote.
			// doubleQuoteInitialState has no DoubleQuoteToken changer, so two quotes in a row are
			// not matched.
			SemanticParserState doubleQuoteInitialState = new SemanticParserState("\"", false);
			SemanticParserState stringState = new SemanticParserState("String");
			SemanticParserState doubleQuoteFinalState = new SemanticParserState("\"", false);
			stringInitialState.StateChangers.Add(new SemanticParserStateChanger("DoubleQuoteToken", doubleQuoteInitialState));
			doubleQuoteInitialState.StateChangers.Add(new SemanticParserStateChanger("StringToken", stringState));
			stringState.StateChangers.Add(new SemanticParserStateChanger("DoubleQuoteToken", doubleQuoteFinalState));
			// Only the closing quote accepts, so a string left without its closing quote does not
			// complete.
			stringParser.SuccessfulStates.Add(doubleQuoteFinalState);

			// Undelimited identifiers are one or more DefaultToken in a row; the single state is
			// both the loop and the accepting state.
			SemanticParserState undelimitedMetadataState = new SemanticParserState("Metadata Character");
			undelimitedMetadataInitialState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", undelimitedMetadataState));
			undelimitedMetadataState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", undelimitedMetadataState));
			undelimitedMetadataParser.SuccessfulStates.Add(undelimitedMetadataState);

			// Bracketed identifier is OpenBracketToken, one DelimitedIdentifierToken, then
			// CloseBracketToken, and it is accepted only once the closing bracket is read.
			SemanticParserState openBracketState = new SemanticParserState("[", false);
			SemanticParserState closeBracketState = new SemanticParserState("]", false);
			SemanticParserState delimitedMetadataState = new SemanticParserState("Metadata Identifier");
			delimitedMetadataInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", openBracketState));
			openBracketState.StateChangers.Add(new SemanticParserStateChanger("DelimitedIdentifierToken", delimitedMetadataState));
			delimitedMetadataState.StateChangers.Add(new SemanticParserStateChanger("CloseBracketToken", closeBracketState));
			delimitedMetadataParser.SuccessfulStates.Add(closeBracketState);


			// These two states run the bracketed and bare identifier parsers as single steps of
			// the dotted metadata path below.
			SemanticParserState delimitedIdentifierState = new SemanticParserState("Delimited Identifer", delimitedMetadataParser);
			SemanticParserState undelimitedIdentifierState = new SemanticParserState("Undelimited Identifer", undelimitedMetadataParser);

			// A function may stand where a metadata path is expected; this state runs the whole
			// function grammar, parameters included, and has no changers, so nothing may follow
			// the function within the path.
			SemanticParserState functionState = new SemanticParserState("Function", functionParser);

			SemanticParserState periodState = new SemanticParserState("Period", false);
			SemanticParserState period2State = new SemanticParserState("Period2", false);
			// Metadata path is identifiers, bracketed or bare, joined by PeriodToken. For [A].B
			// the trace is OpenBracketToken into delimitedIdentifierState, PeriodToken to
			// periodState, and DefaultToken to undelimitedIdentifierState, which accepts. A path
			// ending on a period is not accepted because periodState is not in SuccessfulStates. A
			// function token can only start the path, never follow a period.
			metadataInitialState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", undelimitedIdentifierState));
			metadataInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", delimitedIdentifierState));
			metadataInitialState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState));
			delimitedIdentifierState.StateChangers.Add(new SemanticParserStateChanger("PeriodToken", periodState));
			undelimitedIdentifierState.StateChangers.Add(new SemanticParserStateChanger("PeriodToken", periodState));
			periodState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", undelimitedIdentifierState));
			periodState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", delimitedIdentifierState));

			period2State.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState));
			// The path is accepted after any identifier, or after a lone function.
			metadataParser.SuccessfulStates.Add(delimitedIdentifierState);
			metadataParser.SuccessfulStates.Add(undelimitedIdentifierState);
			metadataParser.SuccessfulStates.Add(functionState);		
		
			// Absolute metadata is AbsoluteOperatorToken followed by a metadata path that begins
			// with a bare or bracketed identifier; absoluteState has no FunctionToken changer, so
			// a function cannot follow the operator.
			SemanticParserState absoluteState = new SemanticParserState("Absolute Operator", false);
			// Each use of a sub-parser gets its own state instance because the StateChangers list
			// lives on the state. Reusing one instance in two contexts would give it the outgoing
			// transitions of both, for example the comma and parenthesis changers of the argument
			// lists.
			SemanticParserState metadataState = new SemanticParserState("Metadata Expression", metadataParser);

			absoluteMetadataInitialState.StateChangers.Add(new SemanticParserStateChanger("AbsoluteOperatorToken", absoluteState));
			absoluteState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataState));
			absoluteState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataState));
			// Accepted once the inner metadata path finishes; the operator alone is not enough.
			absoluteMetadataParser.SuccessfulStates.Add(metadataState);


			// Function grammar is a FunctionToken, then optionally a parenthesised parameter list.
			// Both the bare function token and the token with parameters are accepting, but once a
			// parenthesis is read the list has to close before the whole can succeed.
			SemanticParserState functionNameState = new SemanticParserState("Function Name");
			SemanticParserState functionParametersState = new SemanticParserState("FunctionParameters", functionParametersParser);
			functionInitialState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionNameState));
			functionNameState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", functionParametersState));
			functionParser.SuccessfulStates.Add(functionNameState);
			functionParser.SuccessfulStates.Add(functionParametersState);


			// Parameter list grammar is (, then arguments separated by commas, then ). Each kind
			// of argument is a state wrapping its own parser, and each argument state allows only
			// a comma or a closing parenthesis next.
			SemanticParserState openParenthesisState = new SemanticParserState("(", false);
			SemanticParserState closeParenthesisState = new SemanticParserState(")", false);
			SemanticParserState commaState = new SemanticParserState(",", false);
			SemanticParserState metadataExpressionState = new SemanticParserState("Metadata Expression", metadataParser);
			SemanticParserState absoluteMetadataState = new SemanticParserState("Absolute Metadata Expression", absoluteMetadataParser);
			SemanticParserState numericExpressionState = new SemanticParserState("Numeric Expression", numericExpressionParser);
			SemanticParserState enclosedNumericExpressionState = new SemanticParserState("Numeric Expression", enclosedNumericExpressionParser);
			SemanticParserState functionState2 = new SemanticParserState("Function", functionParser);
			SemanticParserState slicerExpressionState = new SemanticParserState("Slicer Expression", slicerExpressionParser);
			SemanticParserState measuredValueState = new SemanticParserState("Measured Value", enclosedMeasuredValueParser);
			// stringParser is reached only from this state, so quoted strings are valid only as
			// function arguments.
			SemanticParserState stringState2 = new SemanticParserState("String Expression", stringParser);
			functionParametersInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", openParenthesisState));


			// Several token types lead to more than one state here. DefaultToken and
			// OpenBracketToken go to both numericExpressionState and metadataExpressionState, and
			// OpenParenthesisToken goes to the enclosed numeric expression and to the measured
			// value. The list keeps every entry in the order added, so an argument such as [A] has
			// more than one candidate transition.
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", numericExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", enclosedNumericExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", numericExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState2));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", slicerExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", numericExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", numericExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataExpressionState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("AbsoluteOperatorToken", absoluteMetadataState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("DoubleQuoteToken", stringState2));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", measuredValueState));
			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", enclosedNumericExpressionState));

			// After any argument only a comma or a closing parenthesis may follow, which the eight
			// pairs below repeat for each argument state.
			metadataExpressionState.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			metadataExpressionState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			absoluteMetadataState.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			absoluteMetadataState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			numericExpressionState.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			numericExpressionState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			enclosedNumericExpressionState.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			enclosedNumericExpressionState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			slicerExpressionState.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			slicerExpressionState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			functionState2.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			functionState2.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			measuredValueState.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			measuredValueState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			stringState2.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState));
			stringState2.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			// This copies the argument transitions before the closing-parenthesis changer below is
			// added, so a comma has to be followed by another argument and f(1,) has no way to
			// close, while f() can close straight from the open parenthesis. Adding the close
			// changer above this loop would let a trailing comma through, and changers added to
			// openParenthesisState after the loop never reach commaState.
			for (int counter = 0; counter < openParenthesisState.StateChangers.Count; counter++)
			{
				commaState.StateChangers.Add(openParenthesisState.StateChangers[counter]);
			}

			openParenthesisState.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState));

			// Only the closing parenthesis accepts, so a parameter list left open does not
			// complete.
			functionParametersParser.SuccessfulStates.Add(closeParenthesisState);


			// Measured value grammar is a parenthesised, comma-separated list of one or more
			// metadata paths, absolute metadata paths, functions or member sets, as in ([A],
			// [B].[C]). FunctionToken is routed to the metadata parser, which accepts a lone
			// function. Numbers and strings have no entry here, and unlike the parameter list the
			// open parenthesis has no ) changer, so () is not a measured value.
			SemanticParserState openParenthesisState2 = new SemanticParserState("(", false);
			SemanticParserState closeParenthesisState2 = new SemanticParserState(")", false);
			SemanticParserState commaState2 = new SemanticParserState(",", false);

			SemanticParserState metadataExpressionState2 = new SemanticParserState("Metadata Expression", metadataParser);
			SemanticParserState absoluteMetadataState2 = new SemanticParserState("Absolute Metadata Expression", absoluteMetadataParser);
			SemanticParserState slicerExpressionState2 = new SemanticParserState("Slicer Expression", slicerExpressionParser);

			enclosedMeasuredValueInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", openParenthesisState2));

			openParenthesisState2.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataExpressionState2));
			openParenthesisState2.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataExpressionState2));
			openParenthesisState2.StateChangers.Add(new SemanticParserStateChanger("AbsoluteOperatorToken", absoluteMetadataState2));
			openParenthesisState2.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", metadataExpressionState2));
			openParenthesisState2.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", slicerExpressionState2));

			metadataExpressionState2.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState2));
			metadataExpressionState2.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState2));

			absoluteMetadataState2.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState2));
			absoluteMetadataState2.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState2));

			slicerExpressionState2.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState2));
			slicerExpressionState2.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState2));

			// The comma repeats the open-parenthesis transitions written out by hand rather than
			// by a copy loop; an alternative added to one of the two lists is not seen by the
			// other.
			commaState2.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataExpressionState2));
			commaState2.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataExpressionState2));
			commaState2.StateChangers.Add(new SemanticParserStateChanger("AbsoluteOperatorToken", absoluteMetadataState2));
			commaState2.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", metadataExpressionState2));
			commaState2.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", slicerExpressionState2));
			// Only the closing parenthesis accepts a measured value.
			enclosedMeasuredValueParser.SuccessfulStates.Add(closeParenthesisState2);


			// Bare numeric expression is an operand followed by any number of operator and operand
			// pairs. Operands are numbers, functions, measured values, metadata paths,
			// parenthesised expressions, or a signed operand when the expression starts with an
			// operator.
			SemanticParserState numberState = new SemanticParserState("Number", numberParser);
			SemanticParserState functionState3 = new SemanticParserState("Function", functionParser);
			SemanticParserState measuredValueState3 = new SemanticParserState("Measured Value", enclosedMeasuredValueParser);
			SemanticParserState metadataState3 = new SemanticParserState("Metadata Expression", metadataParser);
			SemanticParserState numericExpressionState3 = new SemanticParserState("Numeric Expression", enclosedNumericExpressionParser);
			SemanticParserState signedNumericExpressionState3 = new SemanticParserState("Signed Numeric Expression", signedNumericExpressionParser);
			SemanticParserState operatorState3 = new SemanticParserState("Operator");

			neInitialState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", numberState));
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState3));
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataState3));
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataState3));
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState3));
			// OpenParenthesisToken has two candidates here, a measured value and a parenthesised
			// numeric expression, kept in that order.
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", measuredValueState3));
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", numericExpressionState3));
			neInitialState.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", signedNumericExpressionState3));

			// Every operand state moves to the single operatorState3 on an arithmetic operator,
			// which is what chains terms together.
			numberState.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState3));
			functionState3.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState3));
			measuredValueState3.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState3));
			metadataState3.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState3));
			numericExpressionState3.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState3));
			signedNumericExpressionState3.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState3));

			// operatorState3 takes every transition of the initial state, so after an operator any
			// operand may follow, including a signed one. For 2 - -3 the trace is DigitToken, an
			// operator, then ArithmeticOperatorToken into the signed expression. The loop has to
			// run after all neInitialState changers are added, because later additions would not
			// be copied.
			for (int counter = 0; counter < neInitialState.StateChangers.Count; counter++)
			{
				operatorState3.StateChangers.Add(neInitialState.StateChangers[counter]);
			}

			// operatorState3 is not accepting, so 2 + with nothing after it fails. For 2 * [A] the
			// trace is DigitToken to numberState, ArithmeticOperatorToken to operatorState3, and
			// OpenBracketToken to metadataState3, which accepts.
			numericExpressionParser.SuccessfulStates.Add(numberState);
			numericExpressionParser.SuccessfulStates.Add(functionState3);
			numericExpressionParser.SuccessfulStates.Add(measuredValueState3);
			numericExpressionParser.SuccessfulStates.Add(metadataState3);
			numericExpressionParser.SuccessfulStates.Add(numericExpressionState3);
			numericExpressionParser.SuccessfulStates.Add(signedNumericExpressionState3);

			// Parenthesised numeric expression is (, then the same operand and operator chain as
			// the bare form, then ). numericExpressionState4 runs this same parser, so nesting
			// such as ((1 + 2) * 3) recurses through it.
			SemanticParserState openParenthesisState4 = new SemanticParserState("(", false);
			SemanticParserState closeParenthesisState4 = new SemanticParserState(")", false);

			SemanticParserState numberState4 = new SemanticParserState("Number", numberParser);
			SemanticParserState functionState4 = new SemanticParserState("Function", functionParser);
			SemanticParserState measuredValueState4 = new SemanticParserState("Measured Value", enclosedMeasuredValueParser);
			SemanticParserState metadataState4 = new SemanticParserState("Metadata Expression", metadataParser);
			// Member sets in braces are operands only inside parentheses or after a sign, never in
			// a bare numeric expression, whose initial state has no OpenBraceToken changer.
			SemanticParserState memberSetState4 = new SemanticParserState("Member Set", memberSlicerParser);
			SemanticParserState numericExpressionState4 = new SemanticParserState("Numeric Expression", enclosedNumericExpressionParser);
			SemanticParserState signedNumericExpressionState4 = new SemanticParserState("Signed Numeric Expression", signedNumericExpressionParser);
			SemanticParserState operatorState4 = new SemanticParserState("Operator");

			eneInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", openParenthesisState4));

			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("DigitToken", numberState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", memberSetState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", measuredValueState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", numericExpressionState4));
			openParenthesisState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", signedNumericExpressionState4));

			// Every operand may be followed by an operator or the closing parenthesis; the opening
			// parenthesis itself has no ) changer, so () is rejected.
			numberState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			numberState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));
			functionState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			functionState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));
			measuredValueState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			measuredValueState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));
			metadataState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			metadataState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));
			numericExpressionState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			numericExpressionState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));
			signedNumericExpressionState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			signedNumericExpressionState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));
			memberSetState4.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", operatorState4));
			memberSetState4.StateChangers.Add(new SemanticParserStateChanger("CloseParenthesisToken", closeParenthesisState4));

			// As with operatorState3, the operator reuses the opening transitions, which hold no )
			// changer, so an operator right before the parenthesis, as in (1 +), has no path to
			// close.
			for (int counter = 0; counter < openParenthesisState4.StateChangers.Count; counter++)
			{
				operatorState4.StateChangers.Add(openParenthesisState4.StateChangers[counter]);
			}

			// Only ) accepts, so an unclosed (1 + 2 does not complete this parser.
			enclosedNumericExpressionParser.SuccessfulStates.Add(closeParenthesisState4);

			// Signed operand is one arithmetic operator token followed by exactly one operand.
			// None of the operand states below has changers, so any operator after the operand
			// belongs to the enclosing expression, which moves from its signed state to its
			// operator state. With -2 + 3, the sign and the number are read here and + 3 outside.
			SemanticParserState signState = new SemanticParserState("Sign");
			SemanticParserState functionState5 = new SemanticParserState("Function", functionParser);
			SemanticParserState numberState5 = new SemanticParserState("Number", numberParser);
			SemanticParserState numericExpressionState5 = new SemanticParserState("Numeric Expression", enclosedNumericExpressionParser);
			SemanticParserState measuredValueState5 = new SemanticParserState("Measured Value", enclosedMeasuredValueParser);
			SemanticParserState metadataState5 = new SemanticParserState("Measured Value", metadataParser);
			SemanticParserState memberSetState5 = new SemanticParserState("Member Set", memberSlicerParser);

			// signState is not accepting, so an operator with no operand after it does not
			// complete.
			signedNEInitialState.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", signState));
			signState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", numberState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", numericExpressionState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", measuredValueState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", memberSetState5));
			signState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", functionState5));

			signedNumericExpressionParser.SuccessfulStates.Add(functionState5);
			signedNumericExpressionParser.SuccessfulStates.Add(numberState5);
			signedNumericExpressionParser.SuccessfulStates.Add(numericExpressionState5);
			signedNumericExpressionParser.SuccessfulStates.Add(measuredValueState5);
			signedNumericExpressionParser.SuccessfulStates.Add(metadataState5);
			signedNumericExpressionParser.SuccessfulStates.Add(memberSetState5);

			// Member set is {, then zero or more metadata paths separated by commas, then }. {} is
			// allowed through the brace's own close changer, but a comma has to be followed by
			// another path, so {[A],} does not close.
			SemanticParserState openBraceState = new SemanticParserState("{", false);
			SemanticParserState closeBraceState = new SemanticParserState("}", false);
			SemanticParserState commaState6 = new SemanticParserState(",", false);
			SemanticParserState metadataExpressionState6 = new SemanticParserState("Metadata Expression", metadataParser);

			memberSlicerInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", openBraceState));

			openBraceState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataExpressionState6));
			openBraceState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataExpressionState6));
			openBraceState.StateChangers.Add(new SemanticParserStateChanger("CloseBraceToken", closeBraceState));
			metadataExpressionState6.StateChangers.Add(new SemanticParserStateChanger("CloseBraceToken", closeBraceState));
			metadataExpressionState6.StateChangers.Add(new SemanticParserStateChanger("CommaToken", commaState6));
			commaState6.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", metadataExpressionState6));
			commaState6.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", metadataExpressionState6));

			memberSlicerParser.SuccessfulStates.Add(closeBraceState);

			// Slicer expression is a single member set run through the member slicer parser;
			// function parameters and measured values use it for arguments that start with a
			// brace.
			SemanticParserState memberSetState7 = new SemanticParserState("Member Set", memberSlicerParser);
			slicerExpressionInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", memberSetState7));
			slicerExpressionParser.SuccessfulStates.Add(memberSetState7);

			// The formula is one numeric expression, entered from any of the listed starting token
			// types; its only accepting state is the one running the numeric expression parser.
			SemanticParserState numericState8 = new SemanticParserState("Numeric Expression", numericExpressionParser);
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("DigitToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBracketToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenBraceToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("DefaultToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("AbsoluteOperatorToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("FunctionToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("ArithmeticOperatorToken", numericState8));
			calculationFormulaInitialState.StateChangers.Add(new SemanticParserStateChanger("OpenParenthesisToken", numericState8));
			calculationFormulaParser.SuccessfulStates.Add(numericState8);

			// Assigned last, after every sub-grammar has been linked, so the parser handed out is
			// already complete.
			parser = calculationFormulaParser;
		}

		/// <summary>
		/// Returns the root built by the constructor; with no setter it stays the same object for
		/// the life of this instance.
		/// </summary>
		public SemanticParser Parser
		{
			get
			{
				return parser;
			}
		}
	}
}
