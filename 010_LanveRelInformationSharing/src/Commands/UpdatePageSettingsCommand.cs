/*
 * Replaces a page's size settings as an undoable step. Execute and SilentExecute both read the
 * page's current settings as the previous value before storing the new one. BeforeExecution clears
 * the flag when there is no new value or when it equals the previous one, and ExecutionBody
 * assigns the new value to the page. Undo and Redo run a clone with undo turned off, passing it
 * the saved old or new settings, and the command-data methods store both values under fixed keys.
 */
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Common.Serialization;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using Prism.Runtime.AES;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Update page size settings command
    /// </summary>
    [CommandSettings(UpdatePageSettingsCommand.Key, true, true)]
    public class UpdatePageSettingsCommand : DocCommand
    {
        public const string Key = "Page_UpdateSizeSettings";
        private const string _NewSettingsKey = "NEW";
        private const string _PrevSettingsKey = "PREV";

        private PageSizeSettings _prevSettings;
        private PageSizeSettings _sizeSettings;

        public UpdatePageSettingsCommand(IContext document)
            : base(document)
        {
            // Only a PageDocument is accepted. Any other context throws a TypeErrorException that
            // names both types.
            if (!(document is PageDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));
            }
            ForceContext = true;
            SupportUndo = true;
        }

        public UpdatePageSettingsCommand(IContext document, object[] args)
            : base(document, args)
        {
            if (!(document is PageDocument))
            {
                throw TypeErrorException.Generate(document.GetType(), typeof(PageDocument));
            }
            ForceContext = true;
            SupportUndo = true;
        }


        public PageDocument Document
        {
            get
            {
                return base.Document as PageDocument;
            }
        }

        public PageSizeSettings SizeSettings
        {
            get { return _sizeSettings; }
        }

        public PageSizeSettings PreviousSettings
        {
            get { return _prevSettings; }
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            base.BeforeExecution(ref cancel);            

            // When the base has already cleared the flag, its result stands and the checks below
            // are skipped.
            if (!cancel)
            {
                return;
            }

            if (_sizeSettings == null)
            {
                cancel = false;
                return;
            }

            // The comparison uses ==, so passing the object the page already holds clears the flag
            // without any change.
            if (_sizeSettings == _prevSettings)
            {
                cancel = false;
                return;
            }
        }

        public void SilentExecute(PageSizeSettings sizeSettings)
        {
            // The previous value must be read before the new one is stored, since Undo later hands
            // it back to a clone.
            _prevSettings = Document.SizeSettings;
            _sizeSettings = sizeSettings;
   
            base.SilentExecute();
        }

        public void Execute(PageSizeSettings sizeSettings)
        {
            _prevSettings = Document.SizeSettings;
            _sizeSettings = sizeSettings;

            base.Execute();
        }

        public override void ExecutionBody()
        {                
            Document.SizeSettings = _sizeSettings;
        }

        public override void Undo()
        {
            // The clone's Execute captures the page's current settings as its own previous value
            // and then applies the saved old settings.
            UpdatePageSettingsCommand cmd = Clone() as UpdatePageSettingsCommand;
            cmd.SupportUndo = false;
            cmd.Execute(_prevSettings);
        }

        public override void Redo()
        {
            UpdatePageSettingsCommand cmd = Clone() as UpdatePageSettingsCommand;
            cmd.SupportUndo = false;
            cmd.Execute(_sizeSettings);
        }

        /// <summary>
        /// A null value is not stored at all, and DeserializeSettings then finds no key and returns
        /// null. For example, if the page had no settings before, only NEW is written. After a
        /// reload, Undo passes null, and BeforeExecution clears the flag.
        /// </summary>
        private void SerializeSettings(GenericDictionary cmdata, PageSizeSettings settings, string key)
        {
            if (settings != null)
            {
                cmdata.Add(key, settings.Serialize());
            }
        }

        private PageSizeSettings DeserializeSettings(GenericDictionary cmdata, string key)
        {
            PageSizeSettings settings = null;

            if (cmdata.ContainsKey(key))
            {
                settings = PageSizeSettings.Deserialize(cmdata[key]);
            }

            return settings;
        }

        protected override void SerializeCommandData(GenericDictionary cmdata)
        {
            SerializeSettings(cmdata, _prevSettings, _PrevSettingsKey);
            SerializeSettings(cmdata, _sizeSettings, _NewSettingsKey);            
        }

        protected override void DeserializeCommandData(GenericDictionary cmdata)
        {
            _prevSettings = DeserializeSettings(cmdata, _PrevSettingsKey);
            _sizeSettings = DeserializeSettings(cmdata, _NewSettingsKey);
        }

        public override object Clone()
        {
            return new UpdatePageSettingsCommand(_document);
        }
    }
}
