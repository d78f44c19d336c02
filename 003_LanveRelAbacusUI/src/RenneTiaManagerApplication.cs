using System;

using System.Windows;
using Prism.Runtime.AES;
using Abacus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Online;

using LanveRel.Abacus.UI.Window;
using LanveRel.Abacus.UI;
using System.Windows.Controls;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base.Exceptions;
using Telerik.Windows.Controls;

using System.Windows.Controls.Primitives;

// ReSharper disable CheckNamespace
namespace LanveRel.Abacus.UI
// ReSharper restore CheckNamespace
{
	/// <summary>
	/// Abacus <see cref="ApplicationInstance"/>.
	/// </summary>
	[ApplicationInstanceHostType(HostApplicationType.Wpf)]
	public class RenneTiaManagerApplication : AbacusApplication
	{
        private Prism.Runtime.Base.ObjectModel.GenericCommand _createNewEnvironmentCommand;


		/// <summary>
		/// Initializes a new instance of the <see cref="RenneTiaManagerApplication"/> class.
		/// </summary>
		public RenneTiaManagerApplication()
		{
		}


		/// <summary>
		/// Returns a refference to the current <see cref="RenneTiaManagerApplication"/> object.
		/// </summary>
		public static RenneTiaManagerApplication ECMApplication
		{
			// Yields null when the running application instance is not an
			// RenneTiaManagerApplication, so callers must check the result.
			get { return ApplicationInstance.Instance as RenneTiaManagerApplication; }
		}


		/// <summary>
		/// Determine the environment window type.
		/// </summary>
		/// <param name="envType">Environment type.</param>
		/// <returns></returns>
		protected override Type DetermineEnvWindowType(PrismEnvironmentType envType)
		{
			// Every environment type maps to the same window type, so envType is ignored.
			return typeof(DiagramWindow);
		}

		protected override Prism.Runtime.AES.Host.Environment CreateEnvironmentCore(PrismEnvironmentType envType)
		{
			// Every environment type gives a cube manager environment.
			return new RenneTiaManagerEnvironment();
		}

        /// <summary>
        /// Built lazily on first access; the command creates and returns a new
        /// RenneTiaManagerEnvironment each time it runs.
        /// </summary>
        public Prism.Runtime.Base.ObjectModel.GenericCommand CreateNewEnvironmentCommand
        {
            get
            {
                if (_createNewEnvironmentCommand == null)
                {
                    _createNewEnvironmentCommand = new Prism.Runtime.Base.ObjectModel.GenericCommand(
                        prm => Cmd_CreateNewEnvironment_Execute(prm));
                }
                return _createNewEnvironmentCommand;
            }
        }

        /// <summary>
        /// The parameter is ignored, and each call makes a separate environment without reusing an
        /// existing one.
        /// </summary>
        private object Cmd_CreateNewEnvironment_Execute(object param)
        {
            return new RenneTiaManagerEnvironment();
        }
	}

    /// <summary>
    /// A variant that accepts only InformationSourceManagerDocument as its application document
    /// type.
    /// </summary>
    public class RenneTiaManagerModalApplication : RenneTiaManagerApplication
    {
        internal RenneTiaManagerModalApplication()
        { }

        protected override bool IsSupportedApplicationDocument(Type appDocumentType)
        {
            // The match is exact on the type, so subclasses of that document type are rejected.
            if (appDocumentType == typeof(LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument))
            {
                return true;
            }
            return false;
        }
    }
}
