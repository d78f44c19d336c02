// Stand-in for WPF's visual element bases (PresentationCore, System.Windows): Visual and UIElement
// as dependency objects with no rendering; their input handlers are never called headless.
namespace System.Windows
{
    public abstract class Visual : DependencyObject
    {
        protected Visual()
        {
        }
    }

    public class UIElement : Visual
    {
        public bool AllowDrop { get; set; }

        // Measuring keeps the available size as the desired size; nothing is laid out or drawn.
        public Size DesiredSize { get; private set; }

        public void Measure(Size availableSize)
        {
            DesiredSize = availableSize;
        }

        public void UpdateLayout()
        {
        }

        public void InvalidateVisual()
        {
        }

        // Nothing takes the keyboard focus headless.
        public virtual bool Focus()
        {
            return false;
        }

        protected virtual void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseUp(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
        }

        protected virtual void OnPreviewDragEnter(DragEventArgs e)
        {
        }

        protected virtual void OnPreviewDragOver(DragEventArgs e)
        {
        }

        protected virtual void OnPreviewDrop(DragEventArgs e)
        {
        }

        protected virtual void OnPreviewTextInput(System.Windows.Input.TextCompositionEventArgs e)
        {
        }
    }
}
