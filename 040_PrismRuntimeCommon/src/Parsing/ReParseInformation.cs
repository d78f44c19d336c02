/*
 * Internal pair that stores a parse tree node collection and a TokenCollectionModificationInfo
 * exactly as given and exposes both read-only. The constructor does not check either for null.
 */
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Lexing;

namespace Prism.Runtime.Common.Parsing
{
	internal class ReParseInformation
	{
		private ParseTreeNodeCollection parsedNodes;
		private TokenCollectionModificationInfo modificationInfo;

		public ReParseInformation(ParseTreeNodeCollection parsedNodes, TokenCollectionModificationInfo modificationInfo)
		{
			this.parsedNodes = parsedNodes;
			this.modificationInfo = modificationInfo;
		}

		public ParseTreeNodeCollection ParsedNodes
		{
			get
			{
				return this.parsedNodes;
			}
		}

		public TokenCollectionModificationInfo ModificationInfo
		{
			get
			{
				return this.modificationInfo;
			}
		}
	}
}
