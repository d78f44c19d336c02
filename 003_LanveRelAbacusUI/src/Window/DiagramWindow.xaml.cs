/*
 * Hosts one closeable tab per AvailableCloud, each holding a DiagramView, and keeps the selected
 * tab, the ActiveCloud property and the environment's active cloud in step. The public static
 * converters turn the AvailableCloud bound to a tab header, plus a selection flag where one is
 * taken, into its icon, caption, tooltip texts and visibilities, and into the window title.
 * Changing the selection sets ActiveCloud, whose change handler moves keyboard gestures from the
 * old view's commands to the new one's and then calls ActivateCloud. ActivateCloud sets the
 * selection again, so each step checks ActivateCloudOperation under its own key before running.
 * LoadWindow must run before the other members, because AbacusEnvironment casts the Environment it
 * supplies; closing a tab or the window asks about unsaved clouds first, and OnClosed stores the
 * size and state that LoadWindow restores.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI.Diagram.Views;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;

#endregion

namespace LanveRel.Abacus.UI.Window
{
    /// <summary>
    ///     Interaction logic for DiagramWindow.xaml
    /// </summary>
    public partial class DiagramWindow : AppWindow
    {
        #region Constructors

        /// <summary>
        /// Runs InitializeComponent first so that the named parts exist before the handlers below
        /// are attached.
        /// </summary>
        public DiagramWindow()
        {
            InitializeComponent();

            // Close requests bubble up from any CloseableTabItem as a routed event, so this one
            // handler covers every tab added later by AddCloud.
            AddHandler(CloseableTabItem.CloseTabEvent, new RoutedEventHandler(HandleCloseTabEvent));
            // Every FlyingPopup opened inside the window passes through HandleBeforePopupShown,
            // which points the popup's border at its anchor.
            AddHandler(FlyingPopup.BeforeShowEvent, new FlyingPopupBeforeShowHandler(HandleBeforePopupShown));

            // Lets the about box's own close command reach CloseAboutWindowCommand, which removes
            // the overlay and enables the main panel again.
            CommandBindings.Add(
                new CommandBinding(
                    AboutControl.CloseAboutControlCommand,
                    (s, e) => CloseAboutWindowCommand.Execute(null)));
        }

        #endregion

        #region Tab image converter

        /// <summary>
        /// Chooses an 18x18 tab icon from the AvailableCloud among the bound values and a Boolean
        /// selection flag that must be the last value; when either is missing it returns null and
        /// no image is shown.
        /// </summary>
        public static readonly GenericMultiValueConverter TabHeaderImageProvider =
            new GenericMultiValueConverter(
                e =>
                {
                    // Handles a missing value array and WPF's UnsetValue before any value is read.
                    if (e == null || e == DependencyProperty.UnsetValue || e.Length < 1)
                    {
                        return null;
                    } // end if

                    // Takes the first AvailableCloud in the array, wherever it sits, so the order
                    // of the other bindings does not matter for this value.
                    var cloud = e.OfType<AvailableCloud>().FirstOrDefault();

                    if (cloud == null)
                    {
                        return null;
                    } // end if

                    // The selection flag must be the last value and an actual Boolean; any other
                    // type returns null instead of failing in the cast below.
                    if (e.Last().GetType() != typeof (Boolean))
                    {
                        return null;
                    } // end if

                    var isItemSelected = (Boolean) e.Last();

                    // The path is assembled from three parts. An offline, selected tab gives
                    // "Resources/Images/diagram/blueset/rennetias/ecube_file_selected_18x18.png".
                    var prefix = "Resources/Images/diagram/blueset/rennetias/";

                    // An online, unselected tab gives
                    // "Resources/Images/diagram/blueset/rennetias/ecube_server_regular_18x18.png".
                    if (cloud.IsOffline)
                    {
                        prefix += "ecube_file_";
                    }
                    else
                    {
                        prefix += "ecube_server_";
                    } // end if

                    if (isItemSelected)
                    {
                        prefix += "selected";
                    }
                    else
                    {
                        prefix += "regular";
                    } // end if

                    prefix += "_18x18.png";

                    // The image is loaded from this window's own assembly, named at run time, so
                    // the path is relative to that assembly's resources.
                    return ResourceExtractor.GetBitmapImage(
                        typeof (DiagramWindow).Assembly.GetName().Name,
                        prefix);
                });

        #endregion

        #region Foreground provider

        /// <summary>
        /// Brush for the tab caption; it is null when the first value is null, and Brushes.Black in
        /// each branch for processing, unprocessed, dirty and other clouds.
        /// </summary>
        public static readonly GenericMultiValueConverter TabHeaderForegroundColorProvider =
            new GenericMultiValueConverter(
                args =>
                {
                    // Only a null first value is tested, so the cast below throws if the first
                    // value is another non-null type such as UnsetValue.
                    if (args[0] == null)
                    {
                        return null;
                    } // end if

                    var availableCloud = (AvailableCloud) args[0];

                    if (availableCloud.IsProcessing)
                    {
                        return Brushes.Black;
                    }
                    else if (!availableCloud.IsProcessed)
                    {
                        return Brushes.Black;
                    }
                    else if (availableCloud.Cloud != null && availableCloud.Cloud.IsDirty)
                    {
                        return Brushes.Black;
                    }
                    else
                    {
                        return Brushes.Black;
                    } // end if
                });

        #endregion

        #region Font-weight provider

        /// <summary>
        /// Caption font weight; it is FontWeights.Regular for a null first value and in each branch
        /// that follows.
        /// </summary>
        public static readonly GenericMultiValueConverter TabHeaderFontWeightProvider
                               =
                               new GenericMultiValueConverter(
                                   args =>
                                   {
                                       if (args[0] == null)
                                       {
                                           return FontWeights.Regular;
                                       } // end if

                                       var availableCloud = (AvailableCloud) args[0];

                                       if (availableCloud.IsProcessing)
                                       {
                                           return FontWeights.Regular;
                                       }
                                       else if (!availableCloud.IsProcessed)
                                       {
                                           return FontWeights.Regular;
                                       }
                                       else if (availableCloud.Cloud != null && availableCloud.Cloud.IsDirty)
                                       {
                                           return FontWeights.Regular;
                                       }
                                       else
                                       {
                                           return FontWeights.Regular;
                                       } // end if
                                   });

        #endregion

        #region Caption provider

        /// <summary>
        /// Tab caption: the cloud's Name, with a localized suffix added when its Cloud is present
        /// and dirty.
        /// </summary>
        public static readonly GenericMultiValueConverter TabHeaderCaptionProvider =
            new GenericMultiValueConverter(
                args =>
                {
                    if (args[0] == null)
                    {
                        return null;
                    } // end if

                    var availableCloud = (AvailableCloud) args[0];

                    // For a dirty cloud named "Sales" the caption is "Sales" followed by
                    // TabHeader_DirtySuffix; once the Cloud is no longer dirty the plain name
                    // comes back when the binding updates.
                    if (availableCloud.Cloud != null && availableCloud.Cloud.IsDirty)
                    {
                        return availableCloud.Name +
                               Localized.Diagram.TabHeader_DirtySuffix;

                    } // end if

                    return availableCloud.Name;
                });

        #endregion

        #region Tooltip image converter

        /// <summary>
        /// Single-value converter for the 34x34 tooltip icon: true picks the file image and false
        /// the server image, loaded from this window's assembly.
        /// </summary>
        public static readonly GenericConverter<Boolean, ImageSource> TabHeaderTooltipImageProvider =
            new GenericConverter<Boolean, ImageSource>(
                args =>
                {
                    var prefix = "Resources/Images/diagram/blueset/rennetias/";

                    if (args.Value)
                    {
                        prefix += "ecube_file_34x34.png";
                    }
                    else
                    {
                        prefix += "ecube_server_34x34.png";
                    } // end if

                    return ResourceExtractor.GetBitmapImage(
                        typeof (DiagramWindow).Assembly.GetName().Name,
                        prefix);
                });

        #endregion

        #region Tip filename provider

        /// <summary>
        /// Tooltip filename text: the first AvailableCloud's Filename, or an empty string when
        /// there are no values or no cloud.
        /// </summary>
        public static readonly GenericMultiValueConverter ECubeTipFilenameProvider =
            new GenericMultiValueConverter(
                e =>
                {
                    if (e == null || e == DependencyProperty.UnsetValue || e.Length < 1)
                    {
                        return String.Empty;
                    } // end if

                    var cloud = e.OfType<AvailableCloud>().FirstOrDefault();

                    if (cloud == null)
                    {
                        return String.Empty;
                    } // end if

                    return cloud.Filename;
                });

        #endregion

        #region Tip filename visibility provider

        /// <summary>
        /// Shows the filename line only for an offline cloud with a non-blank Filename.
        /// </summary>
        public static readonly GenericMultiValueConverter ECubeTipFilenameVisibilityProvider =
            new GenericMultiValueConverter(
                e =>
                {
                    if (e == null || e == DependencyProperty.UnsetValue || e.Length < 1)
                    {
                        return Visibility.Collapsed;
                    } // end if

                    var cloud = e.OfType<AvailableCloud>().FirstOrDefault();

                    if (cloud == null)
                    {
                        return Visibility.Collapsed;
                    } // end if

                    // This converter, the server-address one and the offline one below collapse
                    // for a null cloud; for any cloud exactly one of them is Visible: offline with
                    // a filename, online, or offline without one.
                    return cloud.IsOffline && !String.IsNullOrWhiteSpace(cloud.Filename) ? Visibility.Visible : Visibility.Collapsed;
                });

        #endregion

        #region Tip server address provider

        /// <summary>
        /// Tooltip server text, read from the wrapped Cloud's ConnectivityProperties.
        /// </summary>
        public static readonly GenericMultiValueConverter ECubeTipServerAddressProvider =
            new GenericMultiValueConverter(
                e =>
                {
                    if (e == null || e == DependencyProperty.UnsetValue || e.Length < 1)
                    {
                        return String.Empty;
                    } // end if

                    var cloud = e.OfType<AvailableCloud>().FirstOrDefault();

                    // The Cloud is tested here, unlike in the filename converter, because its
                    // ConnectivityProperties are read below.
                    if (cloud == null || cloud.Cloud == null)
                    {
                        return String.Empty;
                    }

                    return cloud.Cloud.ConnectivityProperties.Server;
                });

        #endregion

        #region Tip server address visibility provider

        /// <summary>
        /// Shows the server line for any cloud that is not offline.
        /// </summary>
        public static readonly GenericMultiValueConverter ECubeTipServerAddressVisibilityProvider =
            new GenericMultiValueConverter(
                e =>
                {
                    if (e == null || e == DependencyProperty.UnsetValue || e.Length < 1)
                    {
                        return Visibility.Collapsed;
                    } // end if

                    var cloud = e.OfType<AvailableCloud>().FirstOrDefault();

                    if (cloud == null)
                    {
                        return Visibility.Collapsed;
                    } // end if
                    if (cloud.IsOffline)
                        return Visibility.Collapsed;

                    return Visibility.Visible;
                });

        #endregion

        #region Tip offline visibility provider

        /// <summary>
        /// Shows the offline note only for an offline cloud whose Filename is blank, where there is
        /// no filename line to show instead.
        /// </summary>
        public static readonly GenericMultiValueConverter ECubeTipOfflineVisibilityProvider =
            new GenericMultiValueConverter(
                e =>
                {
                    if (e == null || e == DependencyProperty.UnsetValue || e.Length < 1)
                    {
                        return Visibility.Collapsed;
                    } // end if

                    var cloud = e.OfType<AvailableCloud>().FirstOrDefault();

                    if (cloud != null && cloud.IsOffline && String.IsNullOrWhiteSpace(cloud.Filename))
                    {
                        return Visibility.Visible;
                    }
                    return Visibility.Collapsed;
                });

        #endregion

        #region Tip description provider

        /// <summary>
        /// Tooltip description text: true gives the file description and false the server
        /// description, each filled in with brand names by BrandStringFormatter.
        /// </summary>
        public static readonly GenericConverter<Boolean, String> TabHeaderTooltipDescriptionProvider =
            new GenericConverter<Boolean, String>(
                args =>
                {
                    if (args.Value)
                    {
                        return BrandStringFormatter.Convert(
                            Localized.Window.CubeTab_FileDescription,
                            Brand.Brand_rennetia);
                    }
                    else
                    {
                        return BrandStringFormatter.Convert(
                            Localized.Window.CubeTab_ServerDescription,
                            Brand.Brand_prism,
                            Brand.Brand_rennetia);
                    } // end if
                });

        #endregion

        #region Tooltip location title provider

        /// <summary>
        /// Heading for the tooltip's location line, based on the first value cast to
        /// AvailableCloud.
        /// </summary>
        public static readonly GenericMultiValueConverter TabHeaderTooltipLocationTitleProvider =
            new GenericMultiValueConverter(
                args =>
                {
                    if (args[0] == null)
                    {
                        return null;
                    } // end if

                    var cloud = (AvailableCloud) args[0];

                    // An offline cloud is headed by its Filename, or by its Name when it has no
                    // file; an online cloud by the localized server label.
                    if (cloud.IsOffline)
                    {
                        if (String.IsNullOrEmpty(cloud.Filename))
                        {
                            return cloud.Name;
                        } // end if

                        return cloud.Filename;
                    }
                    else
                    {
                        return Localized.Window.CubeTab_Server;
                    } // end if
                });

        #endregion

        #region Tooltip location provider
        /// <summary>
        /// Location text that goes with the heading above: the file path for an offline cloud that
        /// has one, otherwise the name of its parent view model.
        /// </summary>
        public static readonly GenericMultiValueConverter TabHeaderTooltipLocationProvider =
            new GenericMultiValueConverter(
                args =>
                {
                    if (args[0] == null)
                    {
                        return null;
                    } // end if

                    var cloud = (AvailableCloud) args[0];

                    if (cloud.IsOffline)
                    {
                        // An offline cloud without a file gives null, so no location text is
                        // shown.
                        if (String.IsNullOrEmpty(cloud.Filename))
                        {
                            return null;
                        } // end if

                        return cloud.Filename;
                    }
                    else
                    {
                        return cloud.ParentViewModel.Name;
                    } // end if
                });

        #endregion

        #region Window title provider
        /// <summary>
        /// Window title: the branded product name alone, or the active cloud's name in front of it.
        /// </summary>
        public static readonly GenericMultiValueConverter WindowTitleProvider =
            new GenericMultiValueConverter(
                args =>
                {
                    var defaultTitle = BrandStringFormatter.Convert(
                        Localized.Window.ProductName,
                        Brand.Brand_prism,
                        Brand.Brand_rennetia);

                    // Uses "as", so null, UnsetValue or any other type falls back to the default
                    // title without throwing.
                    var cloud = args[0] as AvailableCloud;

                    if (cloud == null || cloud.Cloud == null)
                    {
                        return defaultTitle;
                    }

                    // For a Cloud named "Sales" the title becomes "Sales - " followed by the
                    // branded product name.
                    return cloud.Cloud.Name + " - " + defaultTitle;
                });

        #endregion

        #region Active cloud

        /// <summary>
        /// Holds the DiagramView of the selected tab, not an AvailableCloud; a change runs
        /// ActiveCloudChangedHandler.
        /// </summary>
        public static readonly DependencyProperty ActiveCloudProperty =
            DependencyProperty.Register(
                "ActiveCloud",
                typeof (DiagramView),
                typeof (DiagramWindow),
                new PropertyMetadata(null,
                                     ActiveCloudChangedHandler));

        /// <summary>
        /// Moves command gestures from the old view to the new one, then selects the matching tab
        /// and publishes the cloud to the environment.
        /// </summary>
        private static void ActiveCloudChangedHandler(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var target = d as DiagramWindow;

            // TabSelectionChanged sets ActiveCloud, this handler calls ActivateCloud, and
            // ActivateCloud sets the tab selection again; this check on the window key returns
            // early when an operation under it is reported as running.
            if (RenneTiaManagerEnvironment.ActivateCloudOperation.IsRunning(target))
            {
                return;
            } // end if

            // Runs the body through ActivateCloudOperation with the window as its key, the same
            // key tested above.
            RenneTiaManagerEnvironment.ActivateCloudOperation.Run(target, () =>
            {
                AvailableCloud cloud = null;

                var oldValue = e.OldValue as DiagramView;

                // Gestures are removed from three sources, the view, its view model and that
                // model's parent cloud, mirroring the three registrations below so no shortcut
                // stays bound to a view that is no longer shown.
                if (oldValue != null && oldValue.ViewModel != null)
                {
                    foreach (var command in GenericCommand.GetCommands(oldValue))
                    {
                        command.UnRegisterGestures(target);
                    } // end loop

                    foreach (var command in GenericCommand.GetCommands(oldValue.ViewModel))
                    {
                        command.UnRegisterGestures(target);
                    } // end loop

                    foreach (var command in GenericCommand.GetCommands(oldValue.ViewModel.ParentViewModel))
                    {
                        command.UnRegisterGestures(target);
                    } // end loop
                } // end if

                var newValue = e.NewValue as DiagramView;

                // With a null new value, cloud stays null and the environment's active cloud is
                // cleared below.
                if (e.NewValue != null && newValue.ViewModel != null)
                {
                    // The parent view model is the AvailableCloud that GetTabItem compares against
                    // to find the tab.
                    cloud = newValue.ViewModel.ParentViewModel;

                    foreach (var command in GenericCommand.GetCommands(newValue))
                    {
                        command.RegisterGestures(target);
                    } // end loop

                    foreach (var command in GenericCommand.GetCommands(newValue.ViewModel))
                    {
                        command.RegisterGestures(target);
                    } // end loop

                    foreach (var command in GenericCommand.GetCommands(newValue.ViewModel.ParentViewModel))
                    {
                        command.RegisterGestures(target);
                    } // end loop
                } // end if

                // For a null cloud, ActivateCloud finds no tab and returns, so only the
                // environment line below has an effect.
                target.ActivateCloud(cloud);
                // Passes the same cloud, or null, on as the environment's active cloud.
                target.AbacusEnvironment.ActiveCloud = cloud;
            });
        }

        /// <summary>
        /// CLR wrapper for ActiveCloudProperty; setting it runs the change handler above.
        /// </summary>
        public DiagramView ActiveCloud
        {
            get { return (DiagramView) GetValue(ActiveCloudProperty); }
            set { SetValue(ActiveCloudProperty, value); }
        }

        #endregion

        #region About box command

        /// <summary>
        /// Created on first read of CloseAboutWindowCommand and then reused.
        /// </summary>
        private GenericCommand _closeAboutWindowCommand;

        /// <summary>
        /// Non-null only while the about box is on the adorner layer; both
        /// HandleAboutCommand_Executed and the close command test it.
        /// </summary>
        private ContentAdorner<AboutControl> _aboutBoxAdorner;

        /// <summary>
        /// Undoes HandleAboutCommand_Executed: enables the main panel, takes the about box off the
        /// adorner layer and clears the field; it can execute only while an about box is open.
        /// </summary>
        public GenericCommand CloseAboutWindowCommand
        {
            get
            {
                return _closeAboutWindowCommand ??
                       (_closeAboutWindowCommand = new GenericCommand(
                                                       o =>
                                                       {
                                                           _mainPanel.IsEnabled = true;

                                                           _adornerDecorator.AdornerLayer.Remove(
                                                               _aboutBoxAdorner);
                                                           _aboutBoxAdorner = null;

                                                           return null;
                                                       },
                                                       o => _aboutBoxAdorner != null));
            }
        }

        #endregion

        #region Abacus environment

        /// <summary>
        /// Casts the base Environment on each read, so it is only usable once LoadWindow has
        /// supplied a RenneTiaManagerEnvironment.
        /// </summary>
        public RenneTiaManagerEnvironment AbacusEnvironment { get { return (RenneTiaManagerEnvironment) Environment; } }

        #endregion

        #region Engine activation

        /// <summary>
        /// Selects the tab that shows the given cloud; it does nothing for null, for a cloud with
        /// no tab, or when the operation is reported running for that cloud.
        /// </summary>
        public void ActivateCloud(AvailableCloud cloud)
        {
            if (RenneTiaManagerEnvironment.ActivateCloudOperation.IsRunning(cloud))
            {
                return;
            } // end if

            var tabItem = GetTabItem(cloud);

            if (tabItem == null)
            {
                return;
            } // end if

            // Setting SelectedItem raises TabSelectionChanged, which in turn sets ActiveCloud;
            // running this under the cloud key lets a nested call for the same cloud return at the
            // check above.
            RenneTiaManagerEnvironment
                .ActivateCloudOperation.Run(
                    cloud,
                    () => _tabs.SelectedItem = tabItem);
        }

        #endregion

        #region Add cloud

        /// <summary>
        /// Adds a tab whose header, data context and content are set up for the given cloud, then
        /// attaches the cloud's diagram view model.
        /// </summary>
        public void AddCloud(AvailableCloud cloud)
        {
            var view = new DiagramView();

            // BeginInit and EndInit bracket the tab creation and its insertion into the tab
            // control.
            view.BeginInit();

            // Header and DataContext are the AvailableCloud itself, which is the object the header
            // converters above cast or search for.
            var tabItem = new CloseableTabItem
                          {
                              Header = cloud,
                              Content = view,
                              DataContext = cloud,
                              Style = (Style) FindResource("cubeItem_bluestyle"),
                              HeaderTemplate = (DataTemplate) FindResource("cubeItem_bluetemplate")
                          };

            _tabs.Items.Add(tabItem);

            view.EndInit();

            // The view model is assigned last, after the view is in the tab control and EndInit
            // has run; GetTabItem depends on it to match the tab to the cloud.
            view.ViewModel = cloud.DiagramViewModel;
        }

        #endregion

        #region Remove cloud

        /// <summary>
        /// Removes the cloud's tab, if it has one, and detaches it from the view, view model and
        /// cloud.
        /// </summary>
        public void RemoveCloud(AvailableCloud cloud)
        {
            var tabItem = GetTabItem(cloud);

            if (tabItem == null)
            {
                return;
            } // end if

            _tabs.Items.Remove(tabItem);

            var view = (DiagramView) tabItem.Content;

            // Clearing ViewModel, DataContext, Content and Header leaves the removed tab and view
            // without references to the cloud.
            view.ViewModel = null;

            tabItem.DataContext = null;
            tabItem.Content = null;
            tabItem.Header = null;
        }

        #endregion

        #region Get tab item

        /// <summary>
        /// Linear search over the tabs; returns the first whose DiagramView's parent view model
        /// matches the cloud by AvailableCloud.IsEqual, or null.
        /// </summary>
        private TabItem GetTabItem(AvailableCloud cloud)
        {
            if (cloud == null)
            {
                return null;
            } // end if

            TabItem item = null;
            DiagramView view = null;

            for (int idx = 0; idx < _tabs.Items.Count; idx++)
            {
                item = _tabs.Items[idx] as TabItem;
                // Tabs whose content is not a DiagramView, such as a welcome page, give a null
                // view and are skipped.
                view = item.Content as DiagramView;

                if (view != null && AvailableCloud.IsEqual(cloud, view.ViewModel.ParentViewModel))
                {
                    return item;
                } // end if
            } // end loop

            return null;
        }

        #endregion

        #region Close tab command

        /// <summary>
        /// Closes a tab on its close event, asking first when the diagram's model is dirty; the
        /// cloud itself is removed through the environment.
        /// </summary>
        private void HandleCloseTabEvent(Object source, RoutedEventArgs args)
        {
            var tab = args.Source as TabItem;

            // A tab that holds no DiagramView is left open.
            var view = tab.Content as DiagramView;

            if (view == null)
            {
                return;
            } // end if

            if (view.ViewModel.Model.IsDirty)
            {
                // Captured by the save button's action, which runs while the dialog is shown; it
                // stays true unless the save command returns null.
                var successfullySavedDirtyClouds = true;

                var btnSaveAndClose = new ButtonWrapper(
                    "btnSaveAndClose",
                    Localized.Window.btn_closeSaveChanges,
                    null,
                    true, isDefault: true,
                    isCancel: true,
                    action: () =>
                    {
                        // A null result from SaveCloudCommand counts as a failed save, and the tab
                        // then stays open.
                        if (view.ViewModel.ParentViewModel.SaveCloudCommand.Execute(null) == null)
                        {
                            successfullySavedDirtyClouds = false;
                        } // end if
                    });

                var btnCloseWithoutSaving = new ButtonWrapper(
                    "btnDiscardAndClose",
                    Localized.Window.btn_closeDiscardChanges,
                    null,
                    true, isDefault: true,
                    isCancel: true);

                // Cancel is the shared default button, so it is compared by reference with
                // ResultButton below.
                var btnCancel = ButtonsWrapper.DefaultButtons.ButtonCancel;

                var dirtyMessage = String.Empty;

                // The prompt names the file for a cloud that has one, otherwise the cloud's name.
                if (view.ViewModel.ParentViewModel.HasFilename)
                {
                    dirtyMessage = BrandStringFormatter.Convert(
                        Localized.Window.Window_ConfirmExit_DirtyCloud,
                        Brand.Brand_rennetia,
                        view.ViewModel.ParentViewModel.Filename);
                }
                else
                {
                    dirtyMessage = BrandStringFormatter.Convert(
                        Localized.Window.Window_ConfirmExit_DirtyCloud_NoFile,
                        Brand.Brand_rennetia,
                        view.ViewModel.ParentViewModel.Name);
                }

                var messageArgs =
                    new MessageCustomBoxArgs(
                        Localized.Window.Window_ConfirmExit_Title,
                        dirtyMessage,
                        new ButtonsWrapper(btnSaveAndClose, btnCloseWithoutSaving, btnCancel));

                // ResultButton and the save flag are read once ShowChildDialog returns.
                ShowChildDialog(
                    new MessageCustomBox(messageArgs));

                // The tab closes after a successful save or after discarding; Cancel or a failed
                // save leaves it open.
                if (!successfullySavedDirtyClouds || messageArgs.ResultButton == btnCancel)
                {
                    return;
                } // end if
            } // end if

            // The cloud is removed through the environment rather than by removing the tab here.
            AbacusEnvironment.RemoveCloud(view.ViewModel.ParentViewModel);
        }

        #endregion

        #region Tab selection changed

        /// <summary>
        /// Turns the tab control's selection into ActiveCloud: the selected DiagramView, or null
        /// for no selection or a tab with other content.
        /// </summary>
        private void TabSelectionChanged(
            Object sender,
            SelectionChangedEventArgs e)
        {
            var tabItem = _tabs.SelectedItem as TabItem;

            if (tabItem == null)
            {
                ActiveCloud = null;

                return;
            } // end if

            if (tabItem.Content is DiagramView)
            {
                // The check and the Run below use the tab control as key, which is different from
                // the window and cloud keys used by the ActiveCloud handler and by ActivateCloud.
                if (RenneTiaManagerEnvironment.ActivateCloudOperation.IsRunning(_tabs))
                {
                    return;
                } // end if
                RenneTiaManagerEnvironment
                    .ActivateCloudOperation
                    .Run(_tabs, () => ActiveCloud = tabItem.Content as DiagramView);
            }
            else
            {
                ActiveCloud = null;
            } // end if
        }

        #endregion

        #region About command handling

        /// <summary>
        /// Opens the about box as an overlay on the main panel; a second call while one is open
        /// does nothing.
        /// </summary>
        private void HandleAboutCommand_Executed(
            GenericCommand command,
            GenericCommandExecutedArgs args)
        {
            if (_aboutBoxAdorner != null)
            {
                return;
            } // end if

            // The main panel is disabled so that it cannot be used while the overlay covers it;
            // CloseAboutWindowCommand enables it again.
            _mainPanel.IsEnabled = false;

            var aboutControl = new AboutControl();

            _aboutBoxAdorner = new ContentAdorner<AboutControl>(_mainPanel, aboutControl);

            _aboutBoxAdorner.HorizontalAlignment = HorizontalAlignment.Stretch;
            _aboutBoxAdorner.StretchContent = true;
            // The about box is stretched across the panel and drawn 200 units below its top.
            _aboutBoxAdorner.Offset = new Point(0, 200);

            _adornerDecorator.AdornerLayer.Add(_aboutBoxAdorner);
            // Focus moves to the about box so that keyboard input goes to it.
            FocusManager.SetFocusedElement(this, _aboutBoxAdorner.Child);
        }

        #endregion

        #region Before popup shown

        /// <summary>
        /// Sets the popup border's Ratio, from 0 to 1, to where the anchor falls across the popup's
        /// width, clamped to that range.
        /// </summary>
        private void HandleBeforePopupShown(Object sender, FlyingPopupBeforeShowEventArgs e)
        {
            // Popups without a DirectBorder in their content are left unchanged.
            var embeddedBorder = e.ContentContainer.FindFirst<DirectBorder>();

            if (embeddedBorder == null)
            {
                return;
            } // end if

            // By default the target is the horizontal centre of the anchor element on the desktop.
            var anchorBounds = e.AffectedElement.GetElementDesktopBounds();
            var xPosition = anchorBounds.Left + (anchorBounds.Width / 2d);

            // For a tab, the target is the tab's own X position added to the anchor's left edge
            // instead of the anchor's centre.
            if (e.Source is CloseableTabItem)
            {
                xPosition = (e.Source as Visual).GetPosition().X + anchorBounds.Left;
            } // end if

            var relativeTargetXPosition = xPosition - e.Bounds.Left;

            // Anchor Left 100 and Width 40 give x 120; with popup Left 50 and Width 200 the ratio
            // is 70 / 200 = 0.35, and a target left of the popup clamps to 0.
            embeddedBorder.Ratio = Math.Max(
                0,
                Math.Min(
                    1,
                    relativeTargetXPosition / e.Bounds.Width));
        }

        #endregion

        #region On closed

        /// <summary>
        /// Saves the window's state and size for LoadWindow to restore next time.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            DiagramWindowSettings.Instance.WindowState = WindowState;
            DiagramWindowSettings.Instance.WindowSize = new Size(Width, Height);
            DiagramWindowSettings.Instance.Save();

            base.OnClosed(e);
        }

        #endregion

        #region Can close window

        /// <summary>
        /// Asks once for all dirty clouds; true means close, after a successful save of them all or
        /// after discarding.
        /// </summary>
        private bool CanCloseWindow_DirtyCloudsCore(IEnumerable<AvailableCloud> dirtyClouds)
        {
            // Set to false by the save action when any cloud's SaveCloudCommand returns null.
            var successfullySavedDirtyClouds = true;

            var btnSaveAndClose = new ButtonWrapper(
                "btnSaveAndClose",
                Localized.Window.btn_closeSaveChanges,
                null,
                true, isDefault: true,
                isCancel: true,
                action: () =>
                {
                    // dirtyClouds may be a deferred LINQ query, as in CanCloseWindow, in which
                    // case each pass over it, including Count and First below, filters the
                    // environment's clouds again.
                    dirtyClouds.ForEach(c =>
                    {
                        if (c.SaveCloudCommand.Execute(null) == null)
                        {
                            successfullySavedDirtyClouds = false;
                        } // end if
                    });
                });

            var btnCloseWithoutSaving = new ButtonWrapper(
                "btnDiscardAndClose",
                Localized.Window.btn_closeDiscardChanges,
                null,
                true, isDefault: true,
                isCancel: true);

            var btnCancel = ButtonsWrapper.DefaultButtons.ButtonCancel;

            var dirtyMessage = String.Empty;

            // More than one dirty cloud lists their names, one per line; a single cloud is named
            // by file or, when its Filename is blank, by its name.
            if (dirtyClouds.Count() > 1)
            {
                var names = new System.Text.StringBuilder();

                dirtyClouds.ToList().ForEach(dc => names.AppendLine(dc.Name));

                dirtyMessage = BrandStringFormatter.Convert(
                    Localized.Window.Window_ConfirmExit_DirtyClouds,
                    Brand.Brand_rennetias,
                    names.ToString());
            }
            else if (String.IsNullOrWhiteSpace(dirtyClouds.First().Filename))
            {
                dirtyMessage = BrandStringFormatter.Convert(
                    Localized.Window.Window_ConfirmExit_DirtyCloud_NoFile,
                    Brand.Brand_rennetia,
                    dirtyClouds.First().Name);
            }
            else
            {
                dirtyMessage = BrandStringFormatter.Convert(
                    Localized.Window.Window_ConfirmExit_DirtyCloud,
                    Brand.Brand_rennetia,
                    dirtyClouds.First().Filename);
            } // end if

            var messageArgs =
                new MessageCustomBoxArgs(
                    Localized.Window.Window_ConfirmExit_Title,
                    dirtyMessage,
                    new ButtonsWrapper(btnSaveAndClose, btnCloseWithoutSaving, btnCancel));

            ShowChildDialog(
                new MessageCustomBox(messageArgs));

            // && binds before ||, so this reads (Save and all saves succeeded) or Discard; Cancel
            // or a failed save returns false.
            return messageArgs.ResultButton == btnSaveAndClose
                   &&
                   successfullySavedDirtyClouds != false
                   ||
                   messageArgs.ResultButton == btnCloseWithoutSaving;
        }

        /// <summary>
        /// Plain yes/no confirmation used when no cloud is dirty; true only when Yes is chosen.
        /// </summary>
        private bool CanCloseWindow_DefaultCore()
        {
            var btnCancel = ButtonsWrapper.DefaultButtons.ButtonNo;
            var btnClose = ButtonsWrapper.DefaultButtons.ButtonYes;

            var messageArgs =
                new MessageCustomBoxArgs(
                    Localized.Window.Window_ConfirmFileClose_Title,
                    Localized.Window.Window_ConfirmExit_Default,
                    new ButtonsWrapper(btnClose, btnCancel));

            ShowChildDialog(
                new MessageCustomBox(messageArgs));

            return messageArgs.ResultButton == btnClose;
        }

        /// <summary>
        /// Decides whether the window may close: at once with no tabs or only a welcome tab,
        /// otherwise after the dirty-cloud or the plain prompt.
        /// </summary>
        protected override Boolean CanCloseWindow()
        {
            if (_tabs.Items.Count == 0 ||
                (_tabs.Items.Count == 1 &&
                (_tabs.Items[0] as TabItem).Content is WelcomeVisual))
            {
                return true;
            } // end if

            // Clouds whose Cloud is null are never counted as dirty.
            var dirtyClouds =
                AbacusEnvironment.Clouds.Where(cloud => cloud.Cloud != null && cloud.Cloud.IsDirty);

            if (dirtyClouds.Count() > 0)
            {
                return CanCloseWindow_DirtyCloudsCore(dirtyClouds);
            } // end if

            // With open clouds but nothing dirty, a plain confirmation is still asked.
            return CanCloseWindow_DefaultCore();
        }

        #endregion

        #region Load window

        /// <summary>
        /// Binds the window to the environment, registers its command gestures, restores the saved
        /// size and state, and then shows the window in the requested way.
        /// </summary>
        public override void LoadWindow(
            Prism.Runtime.AES.Host.Environment environment,
            WindowLoadBehavior loadBehavior)
        {
            base.LoadWindow(environment, loadBehavior);

            // The environment becomes the DataContext, so bindings in the window resolve against
            // it.
            DataContext = environment;

            var abacusEnvironment = (RenneTiaManagerEnvironment) environment;

            // Gestures from the environment's commands are registered here; those of the active
            // view are added and removed by the ActiveCloud handler.
            foreach (var command in GenericCommand.GetCommands(environment))
            {
                command.RegisterGestures(this);
            } // end loop

            // The about box opens through this subscription whenever the environment's
            // AboutCommand runs.
            abacusEnvironment.AboutCommand.Executed += HandleAboutCommand_Executed;

            // The state is set to Normal before Width and Height are applied, and the saved state
            // is only restored afterwards.
            WindowState = System.Windows.WindowState.Normal;
            Width = DiagramWindowSettings.Instance.WindowSize.Width;
            Height = DiagramWindowSettings.Instance.WindowSize.Height;

            // Sets the title with no cloud before the window is shown.
            UpdateTitle(null);

            WindowState = DiagramWindowSettings.Instance.WindowState;

            if (loadBehavior == WindowLoadBehavior.Show)
            {
                ShowInTaskbar = true;
                Show();

                // Activate is tried up to four times, stopping at the first call that returns
                // true.
                for (int idx = 0; idx < 4; idx++)
                {
                    if (Activate())
                    {
                        break;
                    } // end if
                } // end loop
            }
            else if (loadBehavior == WindowLoadBehavior.Open)
            {
                // Open shows the window modally with ShowDialog, and the call returns only when
                // the window is closed.
                ShowInTaskbar = true;
                ShowDialog();
            } // end if
        }

        #endregion
    }
}
