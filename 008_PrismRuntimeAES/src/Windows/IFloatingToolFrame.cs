/*
 * Declares a frame that hosts one floating view and can resize, recompute its bounds and close. It
 * is the owner passed to that view's TriggerBeforeClosure.
 */
using System.Drawing;
using Prism.Runtime.AES.Views;

namespace Prism.Runtime.AES.Windows
{
	public interface IFloatingToolFrame
	{
        void RecalcFrameBounds();
        void UpdateFrameSize(Size s);
        void Close();
        IFloatingView FloatingView { get; }        
	}
}
