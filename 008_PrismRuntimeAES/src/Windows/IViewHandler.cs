/*
 * Declares a disposable handler that shows floating views by type name for an owner, either with a
 * result callback or modally, returning the result.
 */
using System;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Common;

namespace Prism.Runtime.AES.Windows
{
	public interface IViewHandler : IDisposable
	{       
        void ShowFloatingView(string viewType, object owner, PrismDialogResultHandler callback, params object[] args);
        PrismDialogResultArgs ShowFloatingModal(string viewType, object owner, params object[] args);
	}
}
