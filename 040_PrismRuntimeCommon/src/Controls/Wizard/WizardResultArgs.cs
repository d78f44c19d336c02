using System;

namespace Prism.Runtime.Common.Controls.Wizard
{
	/// <summary>
	/// Summary description for WizardResults.
	/// </summary>
	public class WizardResultArgs : EventArgs
	{
		/// <summary>
		/// Wraps wizard result.
		/// </summary>
		protected WizardResult _result;

		/// <summary>
		/// Internal, so only this assembly creates these arguments, as WizardBase does when the
		/// window closes.
		/// </summary>
		internal WizardResultArgs(WizardResult result)
		{
			_result = result;
		}
		/// <summary>
		/// Wizard result.
		/// </summary>
		/// <value>wizard result</value>
		public WizardResult WizardResult
		{
			get
			{
				return _result;
			}
		}
	}
}
