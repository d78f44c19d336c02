/*
 * Options for the model JSON writers: a settings object carries an optional Template.
 */
namespace Prism.Web.AppServices.StorageLogic.Serialization
{
    public class SerializationTemplate
    {
        public SerializationTemplate()
        {
        }
    }

    public class SerializationSettings
    {
        public SerializationTemplate Template { get; set; }

        /// <summary>
        /// Shared instance whose Template is null.
        /// </summary>
        public static readonly SerializationSettings Default = new SerializationSettings();

        public SerializationSettings()
        {
        }
    }
}
