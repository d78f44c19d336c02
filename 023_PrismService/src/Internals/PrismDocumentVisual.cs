/*
 * Wraps a Prism document as a document visual that holds nothing. The constructor discards the
 * document and Document returns null. Activation, title updates, command notifications and XML
 * loading do nothing, and GetXml returns null. Since no state is kept, Activate and Deactivate may
 * be called in any order or repeatedly.
 */
using System.Xml.Linq;


using LanveRel.InformationSharing.Documents;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;

namespace Prism.Service.Internals
{
    public class PrismDocumentVisual : IPrismDocumentVisual
    {
        public PrismDocumentVisual(PrismDocument doc)
        {
        }

        #region IPrismDocumentVisual
		public PrismDocument Document 
		{ 
			get { 
				return null;
			} 
		}
        /// <summary>
        /// Cleanup
        /// </summary>
        public void Dispose()
        {
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }
        public void UpdatePageTitle(string pdocID, string title)
        {
        }
		#endregion
		
		#region IRemoteVisual

		public void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
        {
        }

		public void HandleCommandAfterExecution(ICommand command, CommandEventArgs e)
        {
        }

		public XElement GetXml ()
		{
			return null;
		}

		public void LoadXml (XElement root)
		{
		}
		#endregion
    }
}
