/*
 * A validity contract made of Invalidate, an IsValid flag and a change event.
 */
using System;
namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
	public interface IValidatable
	{
		void Invalidate();
		bool IsValid { get; }
		event EventHandler OnValidStateChanged;
	}
}
