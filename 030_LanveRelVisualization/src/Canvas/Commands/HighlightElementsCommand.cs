/*
 * Carries a list of element ids through the command pipeline with undo and UI support turned off.
 * Execute stores the ids and then runs the inherited Execute, and IDS exposes them to the code
 * that handles the command.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
namespace LanveRel.Visualization.Canvas.Commands
{
    [CommandSettings(Key, true, false)]
    public class HighlightElementsCommand : DocCommand
    {

        public const string Key = "Page_HighlightElements";

        private string[] _ids;

        public HighlightElementsCommand(IContext document)
            : base(document)
        {
            SupportUndo = false;
            SupportUI = false;
        }

        public HighlightElementsCommand(IContext document, object[] args): base(document,args)
        {
            SupportUndo = false;
            SupportUI = false;
        }

        public string[] IDS
        {
            get
            {
                return _ids;
            }
            set
            {
                _ids = value;
            }
        }

        /// <summary>
        /// The ids are stored before base.Execute runs, so IDS already holds them during execution;
        /// calling with no arguments stores an empty array.
        /// </summary>
        public void Execute(params string[] ids)
        {
            _ids = ids;
            base.Execute();
        }

    }
}
