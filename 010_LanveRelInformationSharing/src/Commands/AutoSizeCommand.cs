using System;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Base for auto size's commnd.
    /// </summary>
    public abstract class AutoSizeBaseCommand : StateCommand
    {
        #region NewInstance
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context document.</param>
        public AutoSizeBaseCommand(IContext document) : base(document) 
        {
            // Every auto-size command requires an IAutoSize context, so the casts in derived
            // bodies never yield null.
            TypeErrorException.CheckType<IAutoSize>(document);
            SupportUI = true;
            // Auto-size changes are applied with UI support but are not kept in the undo history.
            SupportUndo = false;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        /// <param name="args">User arguments.</param>
        public AutoSizeBaseCommand(IContext document, object[] args) : base(document, args) 
        {
            TypeErrorException.CheckType<IAutoSize>(document);
            SupportUI = true;
            SupportUndo = false;
        }
        #endregion

        #region Implementation
        /// <summary>
        /// Update context with the correct command.
        /// </summary>
        internal void UpdateAttachedCommands(AutoSizeTypes newType)
        {
            // Exactly one of the four state commands is set true for the given type and the rest
            // false, keeping the mode options mutually exclusive.
            ElementDocument oDoc = _document as ElementDocument;
            oDoc.UpdateStateCommand(AutoSizeWidth.Key, newType == AutoSizeTypes.Width);
            oDoc.UpdateStateCommand(AutoSizeHeight.Key, newType == AutoSizeTypes.Height);
            oDoc.UpdateStateCommand(AutoSizeBoth.Key, newType == AutoSizeTypes.Both);
            oDoc.UpdateStateCommand(AutoSizeNone.Key, newType == AutoSizeTypes.None);
        }

        /// <summary>
        /// Safe way to cancel auto size.
        /// </summary>
        /// <param name="doc">Dcoument to act on.</param>
        internal static void CancelAutoSize(IAutoSize doc)
        {
            // A null document is ignored; otherwise auto-sizing is turned off.
            if (doc == null) return; doc.AutoSize = AutoSizeTypes.None;
        }
        #endregion

        /// <summary>
        /// Worker function of this command.
        /// </summary>
        public override void ExecutionBody()
        {  }
    }

    /// <summary>
    /// Provides the auto size width command.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class AutoSizeWidth : AutoSizeBaseCommand
    {
        /// <summary>
        /// Unique command key.
        /// </summary>
        public const string Key = "IAS_AutoSizeWidth";

        #region New Instance
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        public AutoSizeWidth(IContext document) : base(document) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        /// <param name="args">User arguments.</param>
        public AutoSizeWidth(IContext document, object[] args) : base(document, args) { }
        #endregion

        #region Implementation - Execution body
        /// <summary>
        /// Executed when the command is invoked.
        /// Change the auto size for the document.
        /// </summary>
        public override void ExecutionBody()
        {
            (_document as IAutoSize).AutoSize = AutoSizeTypes.Width;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            // The clone carries only the document.
            return new AutoSizeWidth(_document);
        }
        #endregion
    }

    /// <summary>
    /// Provides the auto size height command.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class AutoSizeHeight : AutoSizeBaseCommand
    {
        /// <summary>
        /// Unique command key.
        /// </summary>
        public const string Key = "IAS_AutoSizeHeight";

        #region New Instance
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        public AutoSizeHeight(IContext document) : base(document) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        /// <param name="args">User arguments.</param>
        public AutoSizeHeight(IContext document, object[] args) : base(document, args) { }
        #endregion

        #region Implementation

        /// <summary>
        /// Executed when the command is invoked.
        /// Change the auto size for the document.
        /// </summary>
        public override void ExecutionBody()
        {
            (_document as IAutoSize).AutoSize = AutoSizeTypes.Height;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            return new AutoSizeHeight(_document);
        }
        #endregion
    }

    /// <summary>
    /// Provides the auto size both command.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class AutoSizeBoth : AutoSizeBaseCommand
    {
        /// <summary>
        /// Unique command key.
        /// </summary>
        public const string Key = "IAS_AutoSizeBoth";

        #region New Instance
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        public AutoSizeBoth(IContext document) : base(document) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        /// <param name="args">User arguments.</param>
        public AutoSizeBoth(IContext document, object[] args) : base(document, args) { }
        #endregion

        #region Implementation

        /// <summary>
        /// Executed when the command is invoked.
        /// Change the auto size for the document.
        /// </summary>
        public override void ExecutionBody()
        {
            // Assigns the mode directly; the attached state commands are not updated here.
            IAutoSize oAutoSize = _document as IAutoSize;
            oAutoSize.AutoSize = AutoSizeTypes.Both;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            return new AutoSizeBoth(_document);
        }
        #endregion
    }

    /// <summary>
    /// Provides the auto size None command.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class AutoSizeNone : AutoSizeBaseCommand
    {
        /// <summary>
        /// Unique command key.
        /// </summary>
        public const string Key = "IAS_AutoSizeNone";

        #region New Instance
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        public AutoSizeNone(IContext document) : base(document) { }
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="document">Context Document.</param>
        /// <param name="args">User arguments.</param>
        public AutoSizeNone(IContext document, object[] args) : base(document, args) { }
        #endregion

        #region Implementation

        /// <summary>
        /// Executed when the command is invoked.
        /// Change the auto size for the document.
        /// </summary>
        public override void ExecutionBody()
        {
            (_document as IAutoSize).AutoSize = AutoSizeTypes.None;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Create a copy of this command.
        /// </summary>
        public override object Clone()
        {
            // The clone carries only the document.
            return new AutoSizeNone(_document);
        }
        #endregion
    }
}
