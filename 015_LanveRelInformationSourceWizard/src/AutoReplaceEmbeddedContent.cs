using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[MessageParameter(PARAM_AUTO_REPLCAE_EMBEDDED_CONTENT, typeof(DataSourceDocument), false),
    CommandSettings(Key)]
	public class AutoReplaceEmbeddedContent :
		Message
	{
        /// <summary>
        /// [Required]
        /// [DataSourceDocument]
        /// </summary>
        public const string PARAM_AUTO_REPLCAE_EMBEDDED_CONTENT = "AUTO_REPLCAE_EMBEDDED_CONTENT";
        public const string Key = "ISW_AutoReplaceEmbeddedContent";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="AutoReplaceEmbeddedContent"></see>
        /// </summary>
        public AutoReplaceEmbeddedContent() : base(null)
		{
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private AutoReplaceEmbeddedContent(Messenger doc) : base(doc)
		{
            this.SaveExecutingEnvironment = true;
		}




        /// <summary>
        /// Do not call it data from here
        /// </summary>
        /// <param name="args">not used</param>
        protected override void SetData(params object[] args)
		{
		}

        /// <summary>
        /// This is invoked only once (at time zero) thus subsequent triggerings will do nothing
        /// </summary>
        public override void ExecutionBody()
		{
			// The document arrives through a parameter whose key keeps its own spelling; callers
			// must use the same constant.
			DataSourceDocument dsd = this.GetValue(PARAM_AUTO_REPLCAE_EMBEDDED_CONTENT) as DataSourceDocument;

            // Without a document the manage dialog has nothing to show, so the command does
            // nothing.
            if (dsd == null)
				return;

            // Passing AUTO_REPLACE as the second argument opens the same view used by
            // ManageContent, but in automatic replacement mode.
            this._env.FrameManager.ShowFloatingModal(typeof(ManageDataSourceContentView), new object[] { dsd, ManageDataSourceContentView.Modes.AUTO_REPLACE });
		}
        
        
        /// <summary>
        /// Allows the implementation of a proper cloning in order to create a new instance of this Message
        /// </summary>
        /// <returns>A ICloneable copy of this instance.</returns>
        public override object Clone()
		{
            // The clone reuses the same Document, so it sees the same parameters.
            return new AutoReplaceEmbeddedContent(this.Document);
		}

	}//eoc
}//eons
