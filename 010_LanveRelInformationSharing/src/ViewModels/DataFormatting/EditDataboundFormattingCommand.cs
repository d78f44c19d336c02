/*
 * Wraps the environment command registered under Key and carries a style manager, a widget and a
 * requested visual format as public properties. The three-argument Execute stores those values
 * first and then starts the parameterless Execute, so the command's execution pipeline runs with
 * them already set. Both overrides here hand control straight to the EnvCommand base.
 */
using System;

using Prism.Dravovex;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.IntelliAppServices.Data;

using System.Windows;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.ViewModels.DataFormatting
{
    [CommandSettings(Key, true, false, false)]
    public class EditDataboundFormattingCommand : EnvCommand
    {
        public const string Key = "Env.EditDataboundFormatting";

        #region Constructors
        public EditDataboundFormattingCommand(Environment env)
            : base(env)
        { }
        #endregion // Constructors

        #region Properties
        public VisualFormat EditRequest_Format { get; set; }
        public StyleManager StyleManager { get; set; }
        public IWidgetV2 Widget { get; set; }
        #endregion // Properties

        /// <summary>
        /// Assigns all three inputs before calling Execute(). Setting the properties afterwards
        /// would leave BeforeExecution and ExecutionBody with whatever values the previous run left
        /// behind.
        /// </summary>
        public void Execute(LanveRel.InformationSourceManager.DataFormatting.StyleManager styleManager, IWidgetV2 widget, LanveRel.InformationSourceManager.DataFormatting.VisualFormat editRequestFormat)
        {
            EditRequest_Format = editRequestFormat;
            StyleManager = styleManager;
            Widget = widget;
            Execute();
        }

        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            var o = StyleManager;
        }

        public override void ExecutionBody()
        {
            base.ExecutionBody();
        }
    }
}
