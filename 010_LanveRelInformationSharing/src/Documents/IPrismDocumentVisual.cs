using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using System.Xml.Linq;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// This interface represents all the visual elements attached to a PrismDocument.
    /// The visuals defined by this interface are ones used for modifications or any type of user interactions.
    /// The visual element may be a smart/active visual such as modification of a canvas visual or a form with user actions displayed.
    /// </summary>
    public interface IPrismDocumentVisual
    {
        #region Properties

        /// <summary>
        /// Gets the document associated with this visual.
        /// </summary>
        PrismDocument Document { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the visual's content from its XmlElement, like in the LoadXml method for a Document.
        /// It generates a serialized data related to the visual's last stage.
        /// </summary>
        /// <param name="root">The root XmlElement of the visual part of this visual.</param>
        void LoadXml(XElement root);

        /// <summary>
        /// Saves the visual and generates its XmlElement representation.
        /// </summary>
        /// <returns>The XmlElement representation of the visual.</returns>
        XElement GetXml();

        /// <summary>
        /// Activates the activator visual.
        /// </summary>
        void Activate();

        /// <summary>
        /// Disposes the activator visual.
        /// </summary>
        void Dispose();

        /// <summary>
        /// Deactivates the activator visual.
        /// </summary>
        void Deactivate();

        /// <summary>
        /// Handles the invoking of the command before its execution.
        /// </summary>
        /// <param name="command">The command being invoked.</param>
        /// <param name="e">The arguments of the command's invoking.</param>
        void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e);

        /// <summary>
        /// Handles the invoking of the command after it was executed.
        /// </summary>
        /// <param name="command">The command being invoked.</param>
        /// <param name="e">The arguments of the command's invoking.</param>
        void HandleCommandAfterExecution(ICommand command, CommandEventArgs e);

        #endregion
    }
}
