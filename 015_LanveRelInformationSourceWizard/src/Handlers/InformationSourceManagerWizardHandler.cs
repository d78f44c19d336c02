/*
 * Declares an empty handler class with no members.
 */
using System.Windows;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSourceWizard.Handlers
{
    class InformationSourceManagerWizardHandler
    {
    }
}
