/*
 * Declares the floating view delegates: one handles a view instance, and two show a view by type
 * name. These two match IViewHandler's show methods without the owner argument, one reporting
 * through a callback and one returning the result.
 */
using Prism.Runtime.AES.Views;

namespace Prism.Runtime.AES.Managers
{
	public delegate void FloatingViewHandler (IFloatingView view); 
	public delegate void ShowFloatingViewDelegate(string viewType, Common.PrismDialogResultHandler callback, params object[] args);
    public delegate Prism.Runtime.Common.PrismDialogResultArgs ShowFloatingModalDelegate(string viewType, params object[] args); 
}
