using System;
using System.Collections.Generic;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES.Commands;

namespace Prism.Applications.Desktop.Common.AppWindow.CommandBehaviors
{
    /// <summary>
    /// What the page's canvas does when an align, spacing or size command of the page has run: its
    /// selections move or size the selected widgets and record each widget's old and new place or
    /// size in the command, which undo puts back. The menu commands (Page_AlignElement,
    /// Page_SetSpacing, Sheet_AlignElementDimension) do nothing here.
    /// </summary>
    public static class CanvasCommandBehaviors
    {
        private static readonly Dictionary<Type, Action<Canvas, ICommand>> _behaviors = new Dictionary<Type, Action<Canvas, ICommand>>
        {
            { typeof(AlignElementsLeftCommand), (c, cmd) => c.Selections.AlignLeft((AlignElementCommand)cmd, false) },
            { typeof(AlignElementsRightCommand), (c, cmd) => c.Selections.AlignRight((AlignElementCommand)cmd, false) },
            { typeof(AlignElementsTopCommand), (c, cmd) => c.Selections.AlignTop((AlignElementCommand)cmd, false) },
            { typeof(AlignElementsBottomCommand), (c, cmd) => c.Selections.AlignBottom((AlignElementCommand)cmd, false) },
            { typeof(AlignElementsCenterCommand), (c, cmd) => c.Selections.AlignCenter((AlignElementCommand)cmd, false) },
            { typeof(AlignElementsMiddleCommand), (c, cmd) => c.Selections.AlignMiddle((AlignElementCommand)cmd, false) },
            { typeof(RemoveHorizontalSpacingCommand), (c, cmd) => c.Selections.RemoveHorizontalSpacing((SetSpacingCommand)cmd, false) },
            { typeof(RemoveVerticalSpacingCommand), (c, cmd) => c.Selections.RemoveVerticalSpacing((SetSpacingCommand)cmd, false) },
            { typeof(MakeEqualHorizontalSpacingCommand), (c, cmd) => c.Selections.MakeHorizontalSpacingEqual((SetSpacingCommand)cmd, false) },
            { typeof(MakeEqualVerticalSpacingCommand), (c, cmd) => c.Selections.MakeVerticalSpacingEqual((SetSpacingCommand)cmd, false) },
            // the default spacing is one step of the canvas grid
            { typeof(SetDefaultHorizontalSpacingCommand), (c, cmd) => c.Selections.SetHorizontalSpacing((SetSpacingCommand)cmd, false, c.GridSize) },
            { typeof(SetDefaultVerticalSpacingCommand), (c, cmd) => c.Selections.SetVerticalSpacing((SetSpacingCommand)cmd, false, c.GridSize) },
            { typeof(MakeSameSizeCommand), (c, cmd) => c.Selections.MakeSameSize((AlignElementDimensionCommand)cmd, false) },
            { typeof(MakeSameWidthCommand), (c, cmd) => c.Selections.MakeSameWidth((AlignElementDimensionCommand)cmd, false) },
            { typeof(MakeSameHeightCommand), (c, cmd) => c.Selections.MakeSameHeight((AlignElementDimensionCommand)cmd, false) },
        };

        /// <summary>
        /// Applies the command to the canvas's selected widgets; false when the command is none of
        /// the align, spacing or size commands.
        /// </summary>
        public static bool Apply(Canvas canvas, ICommand command)
        {
            Action<Canvas, ICommand> behavior;
            if (canvas == null || command == null || !_behaviors.TryGetValue(command.GetType(), out behavior))
                return false;
            behavior(canvas, command);
            return true;
        }
    }
}
