/*
 * Keeps two lists of IDimension objects, dimensions1 and dimensions2, each created empty when an
 * instance is constructed.
 */
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient.Storage.TemporaryStorage
{
	public class DimensionEquality
	{
		private List<IDimension> dimensions1;
		private List<IDimension> dimensions2;
		 
		public DimensionEquality()
		{
			dimensions1 = new List<IDimension>();
			dimensions2 = new List<IDimension>();
		}
	}
}
