/*
 * A user control whose close button sets a static suspension flag and then asks the canvas host to
 * update its empty-page control host. The flag is shared by every instance.
 */
using System.Windows.Controls;
using Prism.Runtime.Base.Exceptions;
using System.Windows;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition
{
    /// <summary>
    /// Interaction logic for EmptyQuestionControl.xaml
    /// </summary>
    public partial class EmptyQuestionControl : UserControl
    {
        #region fields

        ISCanvas _host;

        #endregion fields

        #region constructors

        public EmptyQuestionControl(ISCanvas host)
            : this()
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");

            _host = host;
        }

        /// <summary>
        /// This constructor leaves _host null, so the close handler needs the host constructor.
        /// </summary>
        public EmptyQuestionControl()
        {
            InitializeComponent();
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Static, so one close click affects every instance; nothing here sets it back to false.
        /// </summary>
        internal static bool IsSuspended { get; set; }

        #endregion properties

        #region methods

        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before the host call, so the flag is already true when
            // UpdateEmptyPageControlHost runs.
            IsSuspended = true;

            _host.UpdateEmptyPageControlHost();
        }

        #endregion methods
    }
}
