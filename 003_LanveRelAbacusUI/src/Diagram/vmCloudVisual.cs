/*
 * Holds the diagram window's view state for one cloud: the selected cloud, log view and table
 * navigator visibility, the log row and navigator column sizes, the zoom factor and the scroll
 * position. Commands are created lazily on first access and change state only through the
 * properties, so each zoom step goes through the same clamping and change notification as a direct
 * assignment. GetXml writes the logger row height, scroll position and zoom factor as attributes.
 * LoadXml reads them back through the same setters, with fallback values when an attribute is
 * missing.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using System.Xml.Serialization;

using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Diagram
{
    public class vmCloudVisual : XmlAble
    {
        private bool _isLogViewVisible;

        private AvailableCloud _cloudViewModel;

        /// <summary>
        /// Starts at 250 pixels, but LoadXml replaces it with 0 when the attribute is absent.
        /// </summary>
        private GridLength _loggerRowHeight = new GridLength (250);
        private GridLength _tableNavigatorColumnWidth = new GridLength (200);
        private bool _isTableNavigatorVisible = true;

        /// <summary>
        /// Starts at 1.0, which is also the upper limit enforced by the ZoomFactor setter.
        /// </summary>
        private double _zoomfactor = 1.0;

        private Point _scrollPosition = Points.Empty;

        #region Commands
        private GenericCommand _showLogViewCommand;
        public GenericCommand ShowLogViewCommand
        {
            get
            {
                // The command only sets the log view flag to true; it never hides the log view.
                return _showLogViewCommand ?? (_showLogViewCommand = new GenericCommand (o =>
                                                                                          {
                                                                                              IsLogViewVisible = true;
                                                                                              return null;
                                                                                          }));
            }
        }

        private GenericCommand _zoomOutCommand;
        public GenericCommand ZoomOutCommand
        {
            get
            {
                // Bound to Ctrl with either the main-keyboard minus key or the keypad subtract
                // key. Each step subtracts 0.25, so 1.0 goes to 0.75 and then to 0.5, and the next
                // step's 0.25 is raised to the 0.3 floor.
                return _zoomOutCommand ?? (_zoomOutCommand = new GenericCommand (o => { ZoomFactor -= .25; return null; })
                                                             {
                                                                 InputGestures =
                                                                 {
                                                                     new KeyGesture (Key.OemMinus,
                                                                                     ModifierKeys.Control, "Ctrl--"),
                                                                     new KeyGesture (Key.Subtract,
                                                                                     ModifierKeys.Control, "Ctrl--")
                                                                 }
                                                             }
                           );
            }
        }

        private GenericCommand _zoomInCommand;
        public GenericCommand ZoomInCommand
        {
            get
            {
                // Bound to Ctrl with either the main-keyboard plus key or the keypad add key.
                // Starting from 1.0, a step is clamped back to 1.0, so nothing changes and no
                // notification is raised.
                return _zoomInCommand ?? (_zoomInCommand = new GenericCommand (o => { ZoomFactor += .25; return null; })
                                                           {
                                                               InputGestures =
                                                               {
                                                                   new KeyGesture (Key.OemPlus, ModifierKeys.Control,
                                                                                   "Ctrl-+"),
                                                                   new KeyGesture (Key.Add, ModifierKeys.Control,
                                                                                   "Ctrl-+")
                                                               }
                                                           }
                         );
            }
        }
        #endregion

        #region Public members

        #region General

        public Cloud Cloud { get; private set; }

        public AvailableCloud DiagramViewModel
        {
            get { return _cloudViewModel; }
            internal set
                {
                    // Cloud is cleared first, so a null value leaves it null; otherwise it follows
                    // the new view model's cloud. Both notifications are raised even when the
                    // value is unchanged.
                    Cloud = null;

                    _cloudViewModel = value;
                    if (value != null)
                    {
                        Cloud = _cloudViewModel.Cloud;
                    }

                    RaisePropertyChanged ("Cloud");
                    RaisePropertyChanged ("DiagramViewModel");
                }
        }



        public GridLength TableNavigatorColumnWidth
        {
            get { return _tableNavigatorColumnWidth; }
            set
            {
                // The setter raises PropertyChanged on every assignment, without comparing against
                // the old value.
                _tableNavigatorColumnWidth = value;
                RaisePropertyChanged ("TableNavigatorColumnWidth");
            }
        }

        public bool IsTableNavigatorVisible
        {
            get { return _isTableNavigatorVisible; }
            set
            {
                _isTableNavigatorVisible = value;
                RaisePropertyChanged ("IsTableNavigatorVisible");
            }
        }

        public GridLength LoggerRowHeight
        {
            get { return _loggerRowHeight; }
            set
            {
                _loggerRowHeight = value;
                RaisePropertyChanged ("LoggerRowHeight");
            }
        }

        public bool IsLogViewVisible
        {
            get { return _isLogViewVisible; }
            set
            {
                _isLogViewVisible = value;
                RaisePropertyChanged ("IsLogViewVisible");
            }
        }

        public bool IsLogViewButtonTipVisible
        {
            get { return FlagsService.Get ("AbacusUI_IsLogViewButtonTipVisible", true); }
            set
            {
                // Only a value that differs from the stored flag gets past this check. Any such
                // assignment stores false, so this setter can turn the tip off but cannot turn it
                // back on.
                if (value == IsLogViewButtonTipVisible)
                    return;

                FlagsService.Set ("AbacusUI_IsLogViewButtonTipVisible", false);
                RaisePropertyChanged ("IsLogViewButtonTipVisible");
            }
        }

        public double ZoomFactor
        {
            get { return _zoomfactor; }
            set
            {
                // Clamps the value to the range 0.3 to 1.0, since 100.0 / 100 is 1.0. The floor
                // 0.3f is a float widened to double, so it sits just above 0.3. For example, 1.5
                // becomes 1.0 and 0.1 becomes the floor. A value equal to the current one returns
                // without a notification.
                value = Math.Max (0.3f, Math.Min (100.0 / 100, value));
                if (_zoomfactor == value)
                    return;

                _zoomfactor = value;
                RaisePropertyChanged ("ZoomFactor");
            }
        }

        public Point ScrollPosition
        {
            get { return _scrollPosition; }
            set
            {
                // Point.Equals compares X and Y, so only a real move raises the notification.
                if (_scrollPosition.Equals (value))
                    return;
                _scrollPosition = value;
                RaisePropertyChanged ("ScrollPosition");
            }
        }


        #endregion

        #endregion

        #region IXmlAble

        public override XElement GetXml ()
        {
            XElement cloud = base.GetXml ();
            AddXmlAbleAttributes (cloud, this);
            // Only these three view values are written explicitly, as attributes on the element
            // returned by the base class.
            cloud.SetAtt ("LoggerRowHeight", LoggerRowHeight);
            cloud.SetAtt ("ScrollPosition", ScrollPosition);
            cloud.SetAtt ("ZoomFactor", ZoomFactor);
            return cloud;
        }

        public override void LoadXml (XElement root)
        {
            base.LoadXml (root);
            root = root.Get (this, false);
            // Missing attributes fall back to a zero row height, Points.Empty and a zoom of 1.0.
            // Each value goes through its setter, so loaded values are clamped and raise
            // notifications just like user changes.
            LoggerRowHeight = root.GetAttGridLength ("LoggerRowHeight", new GridLength(0));
            ScrollPosition = root.GetAttPoint ("ScrollPosition", Points.Empty);
            ZoomFactor = root.GetAttDouble ("ZoomFactor", 1.0);
        }
        #endregion
    }
}
