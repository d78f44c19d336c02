using System;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.InformationSourceManager.Documents;

using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;



namespace LanveRel.InformationSourceWizard
{
    /// <summary>
    /// This Message is supposed to be sent from Root
    /// </summary>
	[CommandSettings(Key),
        MessageParameter(PARAM_DATA_SOURCE_DOCUMENT, typeof(DataSourceDocument), false)]
	public class ManageContent :
		Message
	{
        /// <summary>
        /// [Required]
        /// [DataSourceDocument]
        /// </summary>
        public const string PARAM_DATA_SOURCE_DOCUMENT = "DATA_SOURCE_DOCUMENT";
        public const string Key = "ISW_ManageContent";



        /// <summary>
        /// Constructor
        /// Initializes a new instance of a <see cref="ManageContent"></see>
        /// </summary>
        public ManageContent() : base(null)
		{
            this.SaveExecutingEnvironment = true;
		}

        /// <summary>
        /// This constructor is used by Clone and allows proper cloning
        /// </summary>
        /// <param name="doc">The instance of Document Interface.</param>
        private ManageContent(Messenger doc) : base(doc)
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
            // A missing or wrong-typed parameter gives null and the command does nothing.
            DataSourceDocument dsd = this.GetValue(PARAM_DATA_SOURCE_DOCUMENT) as DataSourceDocument;

            if (dsd == null)
                return;

            // Without a mode argument the view opens in its default, manual management mode.
            this._env.FrameManager.ShowFloatingModal(typeof(ManageDataSourceContentView), new object[] { dsd });
        }



        /// <summary>
        /// Allows the implementation of a proper cloning in order to create a new instance of this Message
        /// </summary>
        /// <returns>A ICloneable copy of this instance.</returns>
        public override object Clone()
		{
            // The clone shares this command's Document.
            return new ManageContent(this.Document);
		}

	}//eoc
}//eons
