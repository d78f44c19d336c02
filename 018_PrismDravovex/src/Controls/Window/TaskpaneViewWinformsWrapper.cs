/*
 * Wraps a Windows Forms control that implements ITaskPaneView as a WPF task pane view. The control
 * is placed in a WindowsFormsHost set as Content, and its Title and any Bitmap image are copied
 * into the WPF properties. Later WPF size changes are pushed to the host and the control.
 */
namespace Prism.Dravovex.Controls.Window
{
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Forms.Integration;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.AES.Views;
    using Prism.Runtime.Base.Exceptions;

    public class TaskpaneViewWinformsWrapper : TaskpaneViewBase
    {
        private WindowsFormsHost host;

        public TaskpaneViewWinformsWrapper(Control ctrl)
        {
            Init(ctrl);
        }

        public TaskpaneViewWinformsWrapper(Environment env, Control ctrl)
            : base(env)
        {
            Init(ctrl);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            return base.MeasureOverride(constraint);
        }

        #region Private methods

        private void Init(Control view)
        {
            // The control must also be an ITaskPaneView, since its Image and Title are read
            // through that interface below.
            TypeErrorException.CheckType<ITaskPaneView>(view);

            host = new WindowsFormsHost();
            host.Child = view;
            Content = host;

            // The control image is shown only when it is a Bitmap; a null or non-Bitmap image is skipped.
            System.Drawing.Bitmap image = (view as ITaskPaneView).Image as System.Drawing.Bitmap;

            if (image != null)
            {
                // Converts the GDI+ bitmap into a WPF BitmapSource through an HBITMAP, using the
                // whole image and default size options.
                System.Windows.Media.Imaging.BitmapSource bitmap =
                    System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        image.GetHbitmap(),
                        System.IntPtr.Zero,
                        Int32Rect.Empty,
                        System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

                SetValue(TaskpaneViewBase.ImageProperty, bitmap);
            }

            SetValue(DependencyProperties.TitleProperty, (view as ITaskPaneView).Title);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // OnPropertyChanged can run before Init has created the host, for example while base
            // constructors set properties, so changes are ignored until then.
            if (host == null)
            {
                return;
            }

            if (e.Property == FrameworkElement.ActualWidthProperty)
            {
                host.Width = (double)e.NewValue;
                // Windows Forms sizes are whole pixels, so the WPF size is rounded up; e.g. an
                // ActualWidth of 200.4 gives a host width of 200.4 and a control width of 201.
                host.Child.Width = (int)System.Math.Ceiling(host.Width);
            }
            else if (e.Property == FrameworkElement.ActualHeightProperty)
            {
                host.Height = (double)e.NewValue;
                host.Child.Height = (int)System.Math.Ceiling(host.Height);
            }
        }

        #endregion
    }
}
