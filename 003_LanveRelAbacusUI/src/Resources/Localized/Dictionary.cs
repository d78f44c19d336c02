/*
 * Lazily creates and caches one object each of Browser, Logs, Diagram and Window, so every getter
 * call on the same Dictionary returns the same object. The static Instance property gives one
 * shared Dictionary through which these cached objects can be reached.
 */
using System.Collections.Generic;
using LanveRel.Abacus.UI.Resources.Localized;
using System.Resources;
using System.Windows;

//This is an extensions to the Localization designer, it takes the 
//resources generated for Fenbeno Editor and generates WPF bindable 
//resources to be used in XAML files and converters.
namespace LanveRel.Abacus.UI.Resources.Localized
{
    public class Dictionary
    {
        /// <summary>
        /// Each of these fields stays null until its getter first runs and then holds the cached
        /// object.
        /// </summary>
        private Window _window = null;
        private Browser _browser = null;
        private Logs _logger = null;
        private Diagram _diagram = null;
        public Dictionary() { }

        private static Dictionary _instance;
        /// <summary>
        /// Builds the shared Dictionary on first read. The public constructor still lets callers
        /// create separate Dictionaries, each with its own caches.
        /// </summary>
        public static Dictionary Instance
        {
            get 
            {
                if (_instance == null)
                {
                    _instance = new Dictionary();
                }

                return _instance;
            }
        }

        public Browser GetBrowserResources()
        {
            // Only the first call constructs a Browser. Later calls reuse it.
            if (_browser == null)
            {
                _browser = new Browser();
            }

            return _browser;
        }


        public Logs GetLoggerResources()
        {
            if (_logger == null)
            {
                _logger = new Logs();
            }

            return _logger;
        }

        public Diagram GetDiagramResources()
        {
            if (_diagram == null)
            {
                _diagram = new Diagram();
            }

            return _diagram;
        }

        public Window GetWindowResources()
        {
            // Same pattern as the other getters: the null check makes a new Window only once per
            // Dictionary.
            if (_window == null)
            {
                _window = new Window();
            }

            return _window;
        }
    }
}
