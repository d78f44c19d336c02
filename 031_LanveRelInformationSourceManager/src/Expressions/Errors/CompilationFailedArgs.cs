/*
 * Wraps NQuery's compilation-failure event data and exposes only the error texts.
 */
using System;
using NQuery;
using System.Collections.Generic;
using System.Linq;

namespace LanveRel.InformationSourceManager.Expressions.Errors
{
	public class CompilationFailedArgs : EventArgs
	{
		private CompilationFailedEventArgs _e;

		public CompilationFailedArgs(CompilationFailedEventArgs e)
		{
			_e = e;
		}

		public IEnumerable<string> Errors
		{
			get
			{
				// Projected lazily, so each enumeration reads the wrapped errors again.
				return _e.CompilationErrors.Select(ce => ce.Text);
			}
		}
	}
}
