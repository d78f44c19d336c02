/*
 * Defines UnionTransformation, a SetTransformation whose constructor passes null to its base.
 */
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
	public class UnionTransformation : SetTransformation
	{
		public UnionTransformation()
			: base(null)
		{
		}
	}
}
