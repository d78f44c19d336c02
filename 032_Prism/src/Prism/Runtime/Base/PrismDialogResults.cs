/*
 * Dialog outcome; Cancel is 0, so it is the default value.
 */
namespace Prism.Runtime.Base
{
	public enum PrismDialogResults
	{
		Cancel,
		Apply
	}
}
