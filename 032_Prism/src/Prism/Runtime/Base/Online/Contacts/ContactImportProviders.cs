/*
 * Publishes four fixed import provider descriptors. Each is built once in the static constructor,
 * and every property read returns that same instance; a descriptor carries only a display name.
 */
namespace Prism.Runtime.Base.Online.Contacts
{
    public static class ContactImportProviders
    {
        private static ContactImportProvider _outlook;
        private static ContactImportProvider _gmail;
        private static ContactImportProvider _yahoo;
        private static ContactImportProvider _hotmail;

        public static ContactImportProvider Outlook { get { return _outlook; } }
        public static ContactImportProvider Gmail { get { return _gmail; } }
        public static ContactImportProvider Yahoo { get { return _yahoo; } }
        public static ContactImportProvider Hotmail { get { return _hotmail; } }

        static ContactImportProviders()
        {
            _outlook = new ContactImportProvider("Outlook");
            _gmail = new ContactImportProvider("Gmail");
            // The display name need not match the property name: Yahoo returns a provider named
            // "Yahoo Mail".
            _yahoo = new ContactImportProvider("Yahoo Mail");
            _hotmail = new ContactImportProvider("Hotmail");
        }


        /// <summary>
        /// The name can be changed only from inside the same assembly, through the internal setter.
        /// </summary>
        public class ContactImportProvider
        {
            string _name;          

            public ContactImportProvider(string Name)
            {
                _name = Name;
               

            }

            public string Name { get { return _name; } internal set { _name = value; } }
        
        }
    }
}
