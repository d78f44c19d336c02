/*
 * Builds element readers; this base version ignores the requested type.
 */
namespace Prism.Runtime.UAS.AbstractLanguage
{
	public class ReaderFactory
	{
		public ReaderFactory()
		{
			
		}

		public virtual ElementReader CreateElementReader(string type)
		{
			return new ElementReader("");
		}
	}
}
