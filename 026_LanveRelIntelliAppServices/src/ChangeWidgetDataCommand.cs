using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Tools;
using LanveRel.IntelliAppServices.Data;

namespace LanveRel.IntelliAppServices {

    #region ChangeWidgetDataCommand

    /// <summary>
    /// Key must stay equal to the name given in this attribute.
    /// </summary>
    [CommandSettings("ChangeWidgetData", true, true)]
    public class ChangeWidgetDataCommand : DocCommand
    {
        public const string Key = "ChangeWidgetData";
        public const string CommandName = Key;

        #region private data

        private ISelectionWidget widget;

        #endregion

        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="document"></param>
        public ChangeWidgetDataCommand( IContext document )
            : base( document )
        {
            // Both constructors set the same defaults; a change to one should be made in the other
            // too.
            SupportUndo = false;
            ShowHourGlass = false;
            AutoRefresh = true;
            UpdateOutgoingWidgets = true;
            UpdateScopeHierarchy = true;
        }

        /// <summary>
        /// Constructor used by the command structure within the Workflow when a command is created.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="args"></param>
        public ChangeWidgetDataCommand( IContext document, object[] args )
            : base( document, args )
        {
            SupportUndo = false;
            ShowHourGlass = false;
            AutoRefresh = true;
            UpdateOutgoingWidgets = true;
            UpdateScopeHierarchy = true;
        }

        #region public API

        public ISelectionWidget InputWidget {
            get { return widget; }
        }

        /// <summary>
        /// indicates whether the query should automatically be executed after the widget's data has been updated.
        /// </summary>
        public bool AutoRefresh { get; set; }

        /// <summary>
        /// indicates whether the widget's data change will lead to the recalculation of the scope hierarchy
        /// </summary>
        public bool UpdateScopeHierarchy { get; set; }

        /// <summary>
        /// indicates whether the widgets that will result from the targets of the input widget's output connections will be updated dynamically
        /// </summary>
        public bool UpdateOutgoingWidgets { get; set; }

        #endregion

        #region overrides

        /// <summary>
        /// runs the base checks before execution
        /// </summary>
        /// <param name="cancel"></param>
        protected override void BeforeExecution( ref bool cancel )
        {
            base.BeforeExecution( ref cancel );
        }

        /// <summary>
        /// executes the command
        /// </summary>
        public void Execute( ISelectionWidget inputWidget, bool autoRefresh )
        {
            // The input widget can only be supplied through Execute; a plain base Execute leaves
            // it null.
            widget = inputWidget;
            AutoRefresh = autoRefresh;

            base.Execute();
        }

        /// <summary>
        /// executes the command
        /// </summary>
        public void Execute( ISelectionWidget inputWidget )
        {
            // Auto refresh follows the widget's own auto-update setting.
            Execute( inputWidget, inputWidget.IsAutoUpdateEnabled );
        }

        /// <summary>
        /// implements processing that takes place when execution of the command takes place.
        /// </summary>
        public override void ExecutionBody()
        {
            ( Document as IntelliAppManagerDocument ).QueryManager.ChangeWidgetsData( InputWidget
                                    , UpdateOutgoingWidgets
                                    , UpdateScopeHierarchy
                                    , AutoRefresh );
        }

        /// <summary>
        /// required by ICloneable interface
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The clone gets the default flags and no input widget; values set on this instance
            // are not copied.
            return new ChangeWidgetDataCommand( _document );
        }

        #endregion
    }

    #endregion

}
