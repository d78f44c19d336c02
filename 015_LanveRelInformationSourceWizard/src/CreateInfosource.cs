/*
 * Runs the new-connection wizard as a command. It builds a MasterWizardData holding the optional
 * provider name and a fixed list of database provider names, then shows NewConnectionView modally
 * with that object. After the view closes, it finishes and reports the wizard tracer if one is
 * still running. It returns the parent of any data source document left on the wizard data. Both
 * constructors set SaveExecutingEnvironment, and ExecutionBody reads the frame manager from _env.
 */
using System.Collections.Generic;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.NewConnection;

namespace LanveRel.InformationSourceWizard
{

    [MessageParameter(PARAM_PROVIDER, typeof (string), true)]
    [CommandSettings(Key)]
    public class CreateInfosource : Message
    {
        #region Parameters 

        public static readonly string PARAM_PROVIDER_TYPE = typeof (string).ToString();
        public const string PARAM_PROVIDER = "Provider";
        #endregion

        #region Fields

        private bool _isAnalizer;

        #endregion

        #region Constructor

        public CreateInfosource()
            : base(null)
        {
            SaveExecutingEnvironment = true;
        }

        private CreateInfosource(Messenger doc)
            : base(doc)
        {
            SaveExecutingEnvironment = true;
        }

        #endregion

        #region Prepare Window Data

        protected override void SetData(params object[] args)
        {
        }

        #endregion

        #region Key

        public const string Key = "ISW_CreateInfosource";

        #endregion

        #region Execution body

        public override void ExecutionBody()
        {
            MasterWizardData wizardData = new MasterWizardData();
            // A missing or empty Provider parameter becomes string.Empty, so the wizard receives a
            // non-null provider either way.
            wizardData.Provider = string.IsNullOrEmpty((string)GetValue(PARAM_PROVIDER)) ? string.Empty : (string)GetValue(PARAM_PROVIDER);
            wizardData.IsCalledFromBIStudion = true;
            wizardData.Databases = new List<string>();
            wizardData.Files = new List<string>();
            wizardData.BusinessApplications = new List<string>();

            #region Dictionaries

            // These names are the only entries placed in Databases; the Files and
            // BusinessApplications lists stay empty.
            wizardData.Databases.Add("Oracle");
            wizardData.Databases.Add("sql");
            wizardData.Databases.Add("sql2005");
            wizardData.Databases.Add("MySql");

            #endregion

            // The call blocks until the view closes; the Tracer and DSD read below are whatever
            // the modal session left on wizardData.
            _env.FrameManager.ShowFloatingModal(typeof (NewConnectionView), wizardData);

            // The HasEnded check keeps a tracer that was already ended from being ended and
            // reported a second time.
            if (wizardData.Tracer != null && !wizardData.Tracer.HasEnded)
            {
                wizardData.Tracer.End();
                wizardData.Tracer.SendReport();
            }

            // Without a DSD, Result is left unchanged, so a caller sees no parent document.
            if (wizardData.DSD != null)
            {
                Result = new object[] { wizardData.DSD.Parent };
            }
        }

        #endregion

        #region Clone

        /// <summary>
        /// Returns a copy of the command instance
        /// </summary>
        /// <returns>Copy of the command instance</returns>
        public override object Clone()
        {
            // The copy is bound to the same document but carries none of this instance's parameter
            // values.
            return new CreateInfosource(Document);
        }

        #endregion

    }
}
