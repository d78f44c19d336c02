/*
 * Renames a document's Title as an undoable command. SetName, or either Execute overload, supplies
 * the new name and records the current title as the previous one. BeforeExecution then cancels the
 * command for an empty or unchanged name and replaces square brackets with parentheses. Unless
 * duplicates are allowed or there is no parent, it also asks TitleGeneratorFactory for a title
 * that is unique among the parent's children. Undo and Redo replay the stored previous or new name
 * through a clone with undo support off, and both names and the duplicate flag are serialized.
 */
using System;
using System.Text;
using System.Windows;

using Prism.Runtime.Common.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools;

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Registered under the public Key constant.
    /// </summary>
    [CommandSettings(Key, true, true)]
    public class RenameDocumentCommand : DocCommand
    {
        //=================================================================================================
        #region Fields
        //=================================================================================================
        public const string Key = "Document_Rename";
        /// <summary>
        /// Short keys that SerializeCommandData and DeserializeCommandData must both use to match.
        /// </summary>
        const string _PrevTitleKey = "PT";
        const string _NewTitleKey = "NT";

        protected bool _allowDuplicates;
        protected string _prevName;
        protected string _newName;
        #endregion
        //=================================================================================================
        // Constructors
        //=================================================================================================
        #region Constructors
        public RenameDocumentCommand(IContext document)
            : base(document)
        {
            SupportUndo = true;
        }

        public RenameDocumentCommand(IContext document, object[] args)
            : base(document, args)
        {
            SupportUndo = true;
        }

        #endregion
        //=================================================================================================
        #region Properties
        public bool AllowDuplicates
        {
            get { return _allowDuplicates; }
            set { _allowDuplicates = value; }
        }
        public string NewName
        {
            get { return _newName; }
        }
        public string PreviousName
        {
            get { return _prevName; }
        }
        #endregion
        //================================================================================================
        #region Methods
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);

            // A null or empty name cancels execution before the title is touched.
            if (_newName == null || _newName.Equals(String.Empty))
            {
                continueExecution = false;
                return;
            }
            // This comparison runs before brackets are replaced, so the name "A[1]" against the
            // title "A(1)" is not cancelled here and goes on to rename to the same text.
            if (_newName.Equals(Document.Title))
            {
                continueExecution = false;
                return;
            }

            char ch;
            StringBuilder sb = new StringBuilder();
            // Each '[' becomes '(' and each ']' becomes ')', e.g. "Plan [v2]" becomes "Plan (v2)".
            for (int i = 0; i < _newName.Length; i++)
            {
                ch = _newName[i];
                if (ch == '[')
                    ch = '(';
                else if (ch == ']')
                    ch = ')';
                sb.Append(ch);
            }
            _newName = sb.ToString();

            // A document without a parent skips the uniqueness step even when duplicates are not
            // allowed.
            if (!_allowDuplicates && Document.Parent != null)
            {
                _newName = TitleGeneratorFactory.GenerateNewTitle(Document.Parent.Children, Document, _newName);
            }
        }


        /// <summary>
        /// Must run before Execute, because it captures the current title as the previous name that
        /// Undo later restores.
        /// </summary>
        public void SetName(string name)
        {
            _newName = name;
            _prevName = Document.Title;
        }
        public void Execute(string name, bool allowDuplicates)
        {
            SetName(name);
            _allowDuplicates = allowDuplicates;
            Execute();
        }
        public void Execute(string name)
        {
            SetName(name);
            Execute();
        }

        public override void ExecutionBody()
        {
            Document.Title = _newName;
        }
        /// <summary>
        /// The clone starts with only the document, so the name and flag are set explicitly. The
        /// replay goes through BeforeExecution again, so the bracket and uniqueness rules apply
        /// once more. Undo support is off on the replay, so it does not register as a new undoable
        /// step.
        /// </summary>
        public override void Undo()
        {
            RenameDocumentCommand cmd = Clone() as RenameDocumentCommand;
            cmd.SetName(PreviousName);
            cmd.AllowDuplicates = _allowDuplicates;
            cmd.SupportUndo = false;
            cmd.Execute();
        }
        /// <summary>
        /// Mirrors Undo, but replays the stored new name instead of the previous one.
        /// </summary>
        public override void Redo()
        {
            RenameDocumentCommand cmd = Clone() as RenameDocumentCommand;
            cmd.SetName(NewName);
            cmd.AllowDuplicates = _allowDuplicates;
            cmd.SupportUndo = false;
            cmd.Execute();
        }

        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            cmdata.Add(_PrevTitleKey, _prevName);
            cmdata.Add(_NewTitleKey, _newName);
            // The flag is written with GetStringValue and read back with GetBoolValue under the
            // same "allowdups" key.
            cmdata.Add("allowdups", _allowDuplicates.GetStringValue());
        }
        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            // Restores exactly the three values SerializeCommandData wrote.
            _prevName = cmdata[_PrevTitleKey];
            _newName = cmdata[_NewTitleKey];
            _allowDuplicates = cmdata["allowdups"].GetBoolValue();
        }
        #region ICloneable Members

        public override object Clone()
        {
            // Names and the duplicate flag are not copied, which is why Undo and Redo set them on
            // the clone.
            return new RenameDocumentCommand(this._document);
        }
        #endregion

        #endregion
    }
}
