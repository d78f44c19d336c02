/*
 * Defines the spacing commands as alignment commands. SetSpacingCommand derives from
 * AlignElementCommand, so a spacing change is recorded as previous and new element locations and
 * is undone, redone and persisted exactly like an alignment. Neither it nor its six subclasses
 * adds state or behaviour of its own; each supplies a key for CommandSettings and a Clone
 * returning its own type, which Redo in AlignElementCommand uses to execute the same spacing
 * variant again.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

namespace LanveRel.Visualization.Canvas.Commands
{
    [CommandSettings(CommandKey, false, true)]
    public class SetSpacingCommand : AlignElementCommand
    {
        /// <summary>
        /// This command's Key to be stored in CommandFactories.
        /// </summary>
        public const string CommandKey = "Page_SetSpacing";

        /// <summary>
        /// For serialization only.
        /// </summary>
        /// <param name="document"></param>
        public SetSpacingCommand(IContext document) : base(document) { }

        /// <summary>
        /// SetSpacing command object constructor.
        /// </summary>
        /// <param name="document">The document in which to execute this command.</param>
        /// <param name="args">The command arguments.</param>
        public SetSpacingCommand(IContext document, object[] args) : base(document, args) { }

        /// <summary>
        /// Overrides the base Clone so that Redo on a plain spacing command creates a
        /// SetSpacingCommand; the new instance has empty location dictionaries.
        /// </summary>
        public override object Clone()
        {
            return new SetSpacingCommand(_document);
        }
    }
    /// <summary>
    /// No positioning logic lives in this class or the other variants below; each is told apart
    /// only by its key and its Clone.
    /// </summary>
    [CommandSettings(Key, false, true)]
    public class RemoveVerticalSpacingCommand : SetSpacingCommand
    {
        public const string Key = "Page_RemoveVerticalSpacing";
        public RemoveVerticalSpacingCommand(IContext document) : base(document) { }

        public RemoveVerticalSpacingCommand(IContext document, object[] args): base(document,args) { }

        /// <summary>
        /// Returns a RemoveVerticalSpacingCommand so a redo stays on this variant.
        /// </summary>
        public override object Clone()
        {
            return new RemoveVerticalSpacingCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class RemoveHorizontalSpacingCommand : SetSpacingCommand
    {
        public const string Key = "Page_RemoveHorizontalSpacing";
        public RemoveHorizontalSpacingCommand(IContext document) : base(document) { }

        public RemoveHorizontalSpacingCommand(IContext document, object[] args): base(document,args) { }
        /// <summary>
        /// Returns a RemoveHorizontalSpacingCommand so a redo stays on this variant.
        /// </summary>
        public override object Clone()
        {
            return new RemoveHorizontalSpacingCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class MakeEqualHorizontalSpacingCommand : SetSpacingCommand
    {
        public const string Key = "Page_MakeEqualHorizontalSpacing";
        public MakeEqualHorizontalSpacingCommand(IContext document) : base(document) { }

        public MakeEqualHorizontalSpacingCommand(IContext document, object[] args): base(document,args) { }

        /// <summary>
        /// Keeps Redo on the equal horizontal spacing variant.
        /// </summary>
        public override object Clone()
        {
            return new MakeEqualHorizontalSpacingCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class MakeEqualVerticalSpacingCommand : SetSpacingCommand
    {
         public const string Key = "Page_MakeEqualVerticalSpacing";
        public MakeEqualVerticalSpacingCommand(IContext document) : base(document) { }

        public MakeEqualVerticalSpacingCommand(IContext document, object[] args): base(document,args) { }
        /// <summary>
        /// Keeps Redo on the equal vertical spacing variant.
        /// </summary>
        public override object Clone()
        {
            return new MakeEqualVerticalSpacingCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class SetDefaultHorizontalSpacingCommand : SetSpacingCommand
    {
        public const string Key = "Page_SetDefaultHorizontalSpacing";
        public SetDefaultHorizontalSpacingCommand(IContext document) : base(document) { }

        public SetDefaultHorizontalSpacingCommand(IContext document, object[] args): base(document,args) { }

        /// <summary>
        /// Keeps Redo on the default horizontal spacing variant.
        /// </summary>
        public override object Clone()
        {
            return new SetDefaultHorizontalSpacingCommand(_document);
        }
    }
    [CommandSettings(Key, false, true)]
    public class SetDefaultVerticalSpacingCommand : SetSpacingCommand
    {
        public const string Key = "Page_SetDefaultVerticalSpacing";
        public SetDefaultVerticalSpacingCommand(IContext document) : base(document) { }

        public SetDefaultVerticalSpacingCommand(IContext document, object[] args): base(document,args) { }
        /// <summary>
        /// Keeps Redo on the default vertical spacing variant.
        /// </summary>
        public override object Clone()
        {
            return new SetDefaultVerticalSpacingCommand(_document);
        }
    }
}
