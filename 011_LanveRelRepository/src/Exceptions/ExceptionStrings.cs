/*
 * Builds the message texts for the repository exceptions, each by concatenating its arguments into
 * a fixed sentence. A null argument concatenates as an empty string.
 */
namespace LanveRel.Repository.Exceptions
{
    public class ExceptionStrings
    {
        public static string RepositoryServiceNotFound(string repositoryName)
        {
            return "Repository service '" + repositoryName + "' not found.  It may not be installed on this machine.";
        }

        public static string RepositoryObjectFailedToInitialize(
          string objectType)
        {
            return "Repository service '" + objectType
              + "' failed to initialize.  Make sure assembly and type information is entered correctly.";
        }

        public static string RepositoryObjectDoesNotImplementRequiredInterface(
          string objectType, string interfaceType)
        {
            return "Object '" + objectType
              + "' does not implement the '" + interfaceType + "' interface.";
        }

        public static string MissingRequiredConnectionStringProperty(
          string csPropertyName)
        {
            // For example, passing Path gives "Connection failed.  Missing required connection
            // string property 'Path'."
            return "Connection failed.  Missing required connection string property '"
              + csPropertyName + "'.";
        }

        public static string ManifestLocationNotFound(string location)
        {
            return "Connection failed.  Manifest location '" + location + "' could not be found.";
        }

        public static string ItemAlreadyExists(string itemType, string itemName)
        {
            return itemType + " already exists.";
        }

        /// <summary>
        /// For example, ItemCouldNotBeFound("Folder", "Docs") returns "Folder 'Docs' could not be
        /// found."
        /// </summary>
        public static string ItemCouldNotBeFound(string itemType, string itemName)
        {
            return itemType + " '" + itemName + "' could not be found.";
        }

        /// <summary>
        /// This method and the next take no arguments and return constant sentences.
        /// </summary>
        public static string OperationRequiresConnection()
        {
            return "This operation requires connection to the repository.";
        }

        public static string CannotPerformOperationOnDisposedObject()
        {
            return "Cannot perform operation.  Object was already disposed.";
        }
    }
}
