/*
 * Holds one date-time modifier kind with an optional level parameter and a distance; the setters
 * are internal, so only this assembly can change them after construction.
 */
using System;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
	public class DateTimeModifier
	{
		private DateTimeModifierType modifier;
		private ILevel paramLevel;
		private Int32 paramDistance;

		public DateTimeModifier(DateTimeModifierType modifier)
		{
			this.modifier = modifier;
			paramLevel = null;
			// The distance starts at 1 and the level at null until set.
			paramDistance = 1;
		}

		public DateTimeModifierType Modifier
		{
			get { return modifier; }
			internal set { modifier = value; }
		}

		public ILevel ParamLevel
		{
			get { return paramLevel; }
			internal set { paramLevel = value; }
		}

		public Int32 ParamDistance
		{
			get { return paramDistance; }
			internal set { paramDistance = value; }
		}
	}
}
