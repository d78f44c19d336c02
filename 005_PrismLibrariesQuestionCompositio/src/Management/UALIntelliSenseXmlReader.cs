/*
 * Parses the embedded function catalogue with a single forward-only XmlTextReader into lists of
 * groups, functions and expressions, which UALIntelliSense then indexes. Read dispatches on the
 * Expressions and FunctionGroups elements, and each nested Create method consumes the reader up to
 * its own closing tag and returns, so the caller resumes after that section. Because the pass
 * never goes back, element order in the XML matters: expressions must precede the groups that cite
 * them, and within a Function the SyntaxCollection must precede Parameters. Descriptions starting
 * with @ are replaced by the content of the expression with exactly that ID, when one has been
 * read.
 */
using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Management
{
	/// <summary>
	/// Summary description for UALIntelliSenseXmlReader.
	/// </summary>
	public class UALIntelliSenseXmlReader
	{
		/// <summary>
		/// Manifest resource name of the embedded XML. It must match the embedded resource's
		/// manifest name exactly, or GetManifestResourceStream returns null.
		/// </summary>
		public const string UAL_FUNCTIONS_LOCATION = "Prism.Libraries.QuestionComposition.Management.UALFunctions.xml";
		public const string UAL_FUNCTIONS_TAG = "Functions";

		public const string UAL_FUNCTIONGROUPS_TAG = "FunctionGroups";
	
		public const string UAL_FUNCTION_GROUP_TAG = "Group";
	
		public const string UAL_FUNCTION_TAG = "Function";

		public const string UAL_FUNCTION_PARAMETER_TAG = "Parameter";
	
		public const string UAL_FUNCTION_PARAMETERS_TAG = "Parameters";
	
		public const string UAL_FUNCTION_SYNTAXCOLLECTION_TAG = "SyntaxCollection";
	
		public const string UAL_FUNCTION_SYNTAX_TAG = "Syntax";

		public const string UAL_FUNCTION_NAME_ATT = "name";
	
		public const string UAL_FUNCTION_SYNTAX_ATT = "syntax";
	
		public const string UAL_ID_ATT = "id";
	
		public const string UAL_COUNT = "count";
	
		public const string UAL_CONTENT = "content";
	
		public const string UAL_CONTENT_TEMPLATE = "contentTemplate";
	
		public const string UAL_DESCRIPTION_ATT = "description";

		public const string UAL_TYPE_ATT = "type";

		public const string UAL_INTELLISENSE_PARAM_SET = "Set";

		public const string UAL_INTELLISENSE_PARAM_MEASUREDVALUE = "MeasuredValue";

		public const string UAL_INTELLISENSE_PARAM_MEMBER = "Member";

		public const string UAL_INTELLISENSE_PARAM_NUMERIC = "Numeric";

		public const string UAL_INTELLISENSE_PARAM_TEXT = "Text";

		public const string UAL_INTELLISENSE_PARAM_FUNCTION = "Function";

		public const string UAL_INTELLISENSE_PARAM_NUMBER = "Number";

		public const string UAL_INTELLISENSE_PARAM_POSITIVENUMBER = "PositiveNumber";

		public const string UAL_INTELLISENSE_PARAM_DIMENSION = "Dimension";

		public const string UAL_INTELLISENSE_PARAM_LEVEL = "Level";

		public const string UAL_INTELLISENSE_PARAM_BOOLEAN = "Boolean";

		public const string UAL_INTELLISENSE_PARAM_NOTYPE = "noType";

		public const string UAL_EXPRESSIONS_TAG = "Expressions";
	
		public const string UAL_EXPRESSION_TAG = "Expression";

		protected ArrayList groups;
		protected ArrayList functions;
		protected ArrayList expressions;

		/// <summary>
		/// Expressions keyed by ID, used to resolve @-references in function and parameter
		/// descriptions while later sections are parsed.
		/// </summary>
		protected Hashtable expressionsTable;

		#region Construction
		public UALIntelliSenseXmlReader()
		{
			groups = new ArrayList();
			functions = new ArrayList();
			expressions = new ArrayList();
			expressionsTable = new Hashtable();
		}
		#endregion Construction

		public void Read()
		{
			Assembly executingAssembly = Assembly.GetAssembly(typeof(UALIntelliSenseXmlReader));
			Stream functionXml = executingAssembly.GetManifestResourceStream(UAL_FUNCTIONS_LOCATION);
			XmlTextReader reader = new XmlTextReader(functionXml);

			while(reader.Read())
			{
				// Reading stops at the end of FunctionGroups, so anything after that element in
				// the file, including an Expressions section, is never read.
				if(reader.Name.Equals(UAL_FUNCTIONGROUPS_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					break;
				}
				
				if(reader.Name.Equals(UAL_EXPRESSIONS_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					CreateExpressions(reader);
				}
				else if(reader.Name.Equals(UAL_FUNCTIONGROUPS_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					CreateFunctionGroups(reader);
				}
				
			}
			functionXml.Flush();
			functionXml.Close();
		}
		protected void CreateExpressions(XmlTextReader reader)
		{
			string id = string.Empty, ctnt = string.Empty;
			while(reader.Read())
			{
				if(reader.Name.Equals(UAL_EXPRESSIONS_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					return;
				}
				if(reader.Name.Equals(UAL_EXPRESSION_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					id = string.Empty;
					ctnt = string.Empty;
					// Each Expression needs id and content attributes, and a repeated id makes
					// Hashtable.Add throw.
					reader.MoveToAttribute(UAL_ID_ATT);
					id = reader.Value;
					reader.MoveToAttribute(UAL_CONTENT);
					ctnt = reader.Value;
					UALIntelliSenseExpression expression = new UALIntelliSenseExpression(id, ctnt);
					
					Expressions.Add(expression);
					this.expressionsTable.Add(expression.ID, expression);
				}
			
			}
		}
		protected void CreateFunctionGroups(XmlTextReader reader)
		{
			UALIntelliSenseGroup currentGroup = null;
			while(reader.Read())
			{
				if(reader.Name.Equals(UAL_FUNCTIONGROUPS_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					return;
				}
				if(reader.Name.Equals(UAL_FUNCTION_GROUP_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					string id = string.Empty, desc = string.Empty;
					UALIntelliSense.UALIntelliSenseFunctionTypes type = UALIntelliSense.UALIntelliSenseFunctionTypes.Custom;
					reader.MoveToAttribute(UAL_ID_ATT);
					id = reader.Value;
					reader.MoveToAttribute(UAL_DESCRIPTION_ATT);
					desc = reader.Value;
					reader.MoveToAttribute(UAL_TYPE_ATT);
					// Enum.Parse is case-sensitive here and throws for a type name that is not a
					// UALIntelliSenseFunctionTypes member, which ends the whole read.
					type = (UALIntelliSense.UALIntelliSenseFunctionTypes)Enum.Parse(typeof(UALIntelliSense.UALIntelliSenseFunctionTypes), reader.Value);
					UALIntelliSenseGroup currentGrp = new UALIntelliSenseGroup(id, desc, type);
					currentGroup = currentGrp;
					groups.Add(currentGrp);
					// CreateFunctions reads up to this group's closing Group tag, so the loop
					// resumes with the next group.
					CreateFunctions(reader, currentGroup);
				}
			
			}
			
		}
		protected void CreateFunctions(XmlTextReader reader, UALIntelliSenseGroup currentGroup)
		{
			while(reader.Read())
			{
				if(reader.Name.Equals(UAL_FUNCTION_GROUP_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					return;
				}

				if(reader.Name.Equals(UAL_FUNCTION_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					string id = string.Empty, name = string.Empty;
					UALIntelliSenseSyntax[] syntax = null;
					string description = string.Empty;
					if(reader.MoveToAttribute(UAL_ID_ATT))
					{
						id = reader.Value;
					}
					if(reader.MoveToAttribute(UAL_FUNCTION_NAME_ATT))
					{
						name = reader.Value;
						// A function without an id attribute is keyed by its name; one with
						// neither attribute gets the empty string as its ID.
						if(id.Equals(string.Empty))
						{
							id = name;
						}
					}
					if(reader.MoveToAttribute(UAL_DESCRIPTION_ATT))
					{
						description = reader.Value;
					}

										
					// Syntax is read before parameters because both calls advance the same reader.
					// A Parameters section placed before SyntaxCollection would be passed over by
					// CreateSyntax.
					syntax = CreateSyntax(reader);
					UALIntelliSenseParameter[] prms = CreateParameters(reader);
					if(description.Equals(string.Empty))
					{
						// With no description attribute, the function borrows its first
						// parameter's description, which needs a Parameters element with at least
						// one entry.
						description = prms[0].Description;
					}

					// An @-prefixed description with no matching expression is kept as written,
					// with the @ included.
					UALIntelliSenseFunction currentFunction = new UALIntelliSenseFunction(id, name, syntax, description.StartsWith("@") ? (this.expressionsTable.Contains(description)?(this.expressionsTable[description] as UALIntelliSenseExpression).Content:description):description, prms);
					functions.Add(currentFunction);
					// Duplicate function IDs within a group throw here.
					currentGroup.Functions.Add(currentFunction.ID, currentFunction);
				}
			}		
		}
		protected UALIntelliSenseSyntax[] CreateSyntax(XmlTextReader reader)
		{
			UALIntelliSenseSyntax[] retVal = null;
			int cnt = 0;
			int index = 0;
			
			while(reader.Read())
			{
				if(reader.Name.Equals(UAL_FUNCTION_SYNTAXCOLLECTION_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					return retVal;
				}
				if(reader.Name.Equals(UAL_FUNCTION_SYNTAXCOLLECTION_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					// The count attribute sizes the array; without it the result stays null.
					// Syntax elements fill the array in document order, so count must be at least
					// the number of Syntax children.
					if(reader.MoveToAttribute(UAL_COUNT))
					{
						cnt = Int32.Parse(reader.Value);
						retVal = new UALIntelliSenseSyntax[cnt];
					}
				}
				if(reader.Name.Equals(UAL_FUNCTION_SYNTAX_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					reader.MoveToAttribute(UAL_COUNT);
					int c = Int32.Parse(reader.Value);
					string content = string.Empty;
					reader.MoveToAttribute(UAL_CONTENT);
					content = reader.Value;

					retVal[index++] = new UALIntelliSenseSyntax(c, content);
				}
			}
			// Reached only if the document ends before the closing SyntaxCollection tag.
			return null;
		}
		protected UALIntelliSenseParameter[] CreateParameters(XmlTextReader reader)
		{
			UALIntelliSenseParameter[] retVal = null;
			int cnt = 0;
			int index = 0;
			
			while(reader.Read())
			{
				if(reader.Name.Equals(UAL_FUNCTION_PARAMETERS_TAG) && reader.NodeType == XmlNodeType.EndElement)
				{
					return retVal;
				}
				if(reader.Name.Equals(UAL_FUNCTION_PARAMETERS_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					if(reader.MoveToAttribute(UAL_COUNT))
					{
						cnt = Int32.Parse(reader.Value);
						retVal = new UALIntelliSenseParameter[cnt];
					}
					else
					{
						// A Parameters element without count returns null at once, and
						// CreateFunctions then reads past the Parameter children that follow
						// without keeping them.
						return null;
					}
				}
				else	if(reader.Name.Equals(UAL_FUNCTION_PARAMETER_TAG) && reader.NodeType == XmlNodeType.Element)
				{
					int id = 0;
					string name = string.Empty, desc;
					string type = UAL_INTELLISENSE_PARAM_NOTYPE;
					reader.MoveToAttribute(UAL_ID_ATT);
					// Every Parameter needs a numeric id, because Int32.Parse throws on a
					// non-numeric value.
					id = Int32.Parse(reader.Value);
					if(reader.MoveToAttribute(UAL_FUNCTION_NAME_ATT))
					{
						name = reader.Value;
					}
					if(reader.MoveToAttribute(UAL_TYPE_ATT))
					{
						type = reader.Value;
						
						// A parameter with a type but no name shows the type as its name, so type
						// Set gives the name "Set".
						if(name.Equals(string.Empty))
						{
							name = type;
						}
					}
					if(reader.MoveToAttribute(UAL_DESCRIPTION_ATT))
					{
						desc = reader.Value;
					}
					else
					{
						desc = "no description";
					}
					UALIntelliSenseParameter param = new UALIntelliSenseParameter(id, name, type, desc.StartsWith("@") ? (this.expressionsTable.Contains(desc)?(this.expressionsTable[desc] as UALIntelliSenseExpression).Content:desc):desc);
					retVal[index++] = param;
								
				}
			}
			// Reached only if the document ends before the closing Parameters tag.
			return null;
		}

		public ArrayList Groups
		{
			get
			{
				return groups;
			}
		}
		public ArrayList Functions
		{
			get
			{
				return functions;
			}
		}
		public ArrayList Expressions
		{
			get
			{
				return expressions;
			}
		}
	}
}
