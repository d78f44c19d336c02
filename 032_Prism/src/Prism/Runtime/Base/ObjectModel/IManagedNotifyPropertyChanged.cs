/*
 * Property-change notifier that also accepts prebuilt change arguments to raise.
 */
using System.ComponentModel;

namespace Prism.Runtime.Base.ObjectModel
{
	public interface IManagedNotifyPropertyChanged : INotifyPropertyChanged
	{
		void RaisePropertyChanged(PropertyChangedEventArgs args);
	}
}
