/*
 * Holds the view model behind the pre- and post-execution plugin editor for one Cloud, plus a
 * validation rule that rejects empty plugin names. The model exposes the cloud's two
 * plugin-reference lists and wraps each edit as a GenericCommand that is created on first use: add
 * a uniquely named entry, clear a list, remove one entry, or edit an entry's arguments in an XML
 * editor dialog. Every change goes straight into the Cloud's own lists, so the view model keeps no
 * copy of them. Add and clear are enabled only while a cloud is set; remove and edit ignore
 * parameters that are not a PluginPartRef.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.Abacus.UI.XmlEditor.Views;



namespace LanveRel.Abacus.UI.PrePostExecution.ViewModels
{
    public class NonEmptyInputValidator : System.Windows.Controls.ValidationRule
    {
        public override System.Windows.Controls.ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string inputString = (string)value;
            
            // The cast assumes the bound value is a string; null or empty fails with the localized
            // empty-name message, while a whitespace-only name passes.
            if (!String.IsNullOrEmpty(inputString))
            {
                return System.Windows.Controls.ValidationResult.ValidResult;
            }
            else
            {
                return new System.Windows.Controls.ValidationResult(false,
                    LanveRel.Abacus.UI.Resources.Localized.PrePostPlugins.EmptyPluginNameNotification);
            }
        }

    }
    
    public class PrePostExecutionVM : BindableObject
    {
        private Cloud _cloud;
        /// <summary>
        /// Kept for the edit command, which needs the environment's application window to host the
        /// XML dialog.
        /// </summary>
        private AbacusEnvironment _env;
        
        public PrePostExecutionVM(AbacusEnvironment env)
            :base(env)
        {
            _env = env;
        }
        public PrePostExecutionVM(AbacusEnvironment env, Cloud cloud)
            :this(env)
        {
            Cloud = cloud;
        }
        /// <summary>
        /// Unwraps the browser entry and uses its Cloud, so cloud itself must not be null.
        /// </summary>
        public PrePostExecutionVM(AbacusEnvironment env, LanveRel.Abacus.UI.Browser.Data.AvailableCloud cloud)
            : this(env, cloud.Cloud)
        {
        }

        public Cloud Cloud
        {
            get { return _cloud; }
            set 
            { 
                // Naming the two list properties alongside Cloud lets bindings on them re-read
                // after the cloud is swapped, since they are computed from _cloud and have no
                // setters.
                UpdateOnChangeAndRaise(ref _cloud, value, 
                    new List<string> {"Cloud", "PreProcessPluginParts", "PostProcessPluginParts"});
            }
        }

        /// <summary>
        /// Read from localized resources once per instance; these are the base names that new
        /// entries are numbered from.
        /// </summary>
        public readonly string DEFAULT_PRE_EXECUTE_PLUGIN_NAME = Resources.Localized.PrePostPlugins.PreExecutionPlugin_DefaultName;
        public readonly string DEFAULT_POST_EXECUTE_PLUGIN_NAME = Resources.Localized.PrePostPlugins.PostExecutionPlugin_DefaultName; 
        
        /// <summary>
        /// Null while no cloud is set; the remove command reads this directly, so it needs a cloud
        /// first.
        /// </summary>
        public PluginPartRefs PreProcessPluginParts
        {
            get
            {
                if (_cloud != null)
                    return _cloud.PreProcessPluginParts;
                return null;
            }
        }
        public PluginPartRefs PostProcessPluginParts
        {
            get
            {
                if (_cloud != null)
                    return _cloud.PostProcessPluginParts;
                return null;
            }
        }
        
        /// <summary>
        /// Returns defaultName when no entry matches it ignoring case; otherwise counts up from 1
        /// and appends the first number whose "defaultName N" is not taken, compared
        /// case-sensitively. Example: with entries "Pre" and "Pre 1" and default "Pre", suffix 1 is
        /// taken and 2 is free, so the result is "Pre 2".
        /// </summary>
        private string GetUnusedName(PluginPartRefs takenNamesRefs, string defaultName)
        {
            string result = defaultName;
            if (takenNamesRefs.All(t => !t.PartName.Equals(result, StringComparison.OrdinalIgnoreCase)))
                return result;

            int suffix = 1;
            while (
                   takenNamesRefs.Any(t => t.PartName.Equals(defaultName + " " + suffix.ToString()))
                   )
                suffix++;

            // suffix is at least 1 by this point, so this branch always appends the number.
            if (suffix > 0)
                result = result + " " + suffix.ToString();

            return result;
        }
        private string GetUnusedPreExecuteName()
        {
            return GetUnusedName(PreProcessPluginParts, DEFAULT_PRE_EXECUTE_PLUGIN_NAME);
        }
        private string GetUnusedPostExecuteName()
        {
            return GetUnusedName(PostProcessPluginParts, DEFAULT_POST_EXECUTE_PLUGIN_NAME);
        }



        /// <summary>
        /// Built on first access and cached, so the bindings and the code-behind share one
        /// instance.
        /// </summary>
        private GenericCommand _addPreExecuteCommand;
        public GenericCommand AddPreExecuteCommand
        {
            get
            {
                if (_addPreExecuteCommand == null)
                    _addPreExecuteCommand = new GenericCommand(AddPreExecuteCommand_Execute, AddPreExecuteCommand_CanExecute);
                return _addPreExecuteCommand;
            }
        }
        private object AddPreExecuteCommand_Execute(object parameter)
        {
            // Only CanExecute checks Cloud; this body dereferences it directly.
            Cloud.PreProcessPluginParts.Add(new PluginPartRef(GetUnusedPreExecuteName()));
            return null;
        }
        private bool AddPreExecuteCommand_CanExecute(object parameter)
        {
            return Cloud != null;
        }

        private GenericCommand _addPostExecuteCommand;
        public GenericCommand AddPostExecuteCommand
        {
            get
            {
                if (_addPostExecuteCommand == null)
                    _addPostExecuteCommand = new GenericCommand(AddPostExecuteCommand_Execute, AddPostExecuteCommand_CanExecute);
                return _addPostExecuteCommand;
            }
        }
        private object AddPostExecuteCommand_Execute(object parameter)
        {
            Cloud.PostProcessPluginParts.Add(new PluginPartRef(GetUnusedPostExecuteName()));
            return null;
        }
        private bool AddPostExecuteCommand_CanExecute(object parameter)
        {
            return Cloud != null;
        }

        private GenericCommand _clearPreExecuteCommand;
        public GenericCommand ClearPreExecuteCommand
        {
            get
            {
                if (_clearPreExecuteCommand == null)
                    _clearPreExecuteCommand = new GenericCommand(ClearPreExecuteCommand_Execute, ClearPreExecuteCommand_CanExecute);
                return _clearPreExecuteCommand;
            }
        }
        private object ClearPreExecuteCommand_Execute(object parameter)
        {
            Cloud.PreProcessPluginParts.Clear();
            return null;
        }
        private bool ClearPreExecuteCommand_CanExecute(object parameter)
        {
            // Clearing is enabled only when the list exists and holds at least one entry.
            return Cloud != null && Cloud.PreProcessPluginParts != null && Cloud.PreProcessPluginParts.Count > 0;
        }

        private GenericCommand _clearPostExecuteCommand;
        public GenericCommand ClearPostExecuteCommand
        {
            get
            {
                if (_clearPostExecuteCommand == null)
                    _clearPostExecuteCommand = new GenericCommand(ClearPostExecuteCommand_Execute, ClearPostExecuteCommand_CanExecute);
                return _clearPostExecuteCommand;
            }
        }
        private object ClearPostExecuteCommand_Execute(object parameter)
        {
            Cloud.PostProcessPluginParts.Clear();
            return null;
        }
        private bool ClearPostExecuteCommand_CanExecute(object parameter)
        {
            return Cloud != null && Cloud.PostProcessPluginParts != null && Cloud.PostProcessPluginParts.Count > 0;
        }

        private GenericCommand _removeCommand;
        public GenericCommand RemoveCommand
        {
            get
            {
                if (_removeCommand == null)
                    _removeCommand = new GenericCommand(RemoveCommand_Execute);
                return _removeCommand;
            }
        }
        private object RemoveCommand_Execute(object parameter)
        {
            // Any parameter that is not a PluginPartRef, null included, is ignored.
            if (parameter == null || !(parameter is PluginPartRef))
                return null;

            PluginPartRef pluginRef = parameter as PluginPartRef;

            // Looks in the pre list first and removes from at most one list; a reference found in
            // neither list is left alone.
            if (PreProcessPluginParts.Contains(pluginRef))
                PreProcessPluginParts.Remove(pluginRef);
            else if (PostProcessPluginParts.Contains(pluginRef))
                PostProcessPluginParts.Remove(pluginRef);

            return null;
        }
        
        private GenericCommand _editCommand;
        public GenericCommand EditCommand
        {
            get
            {
                if (_editCommand == null)
                    _editCommand = new GenericCommand(EditCommand_Execute);
                return _editCommand;
            }
        }
        private object EditCommand_Execute(object parameter)
        {
            // Without an environment there is no window to host the dialog, so nothing happens.
            if (_env == null)
                return null;

            PluginPartRef pluginRef = parameter as PluginPartRef;
            if (pluginRef == null)
                return null;

            XmlEditorWindow xmlEditorWindow = new XmlEditorWindow(pluginRef.PartArguments, _env);
            // The nullable dialog result is read through Value; only a true result copies the
            // editor's Xml back, so cancelling leaves PartArguments unchanged.
            if (!_env.ApplicationWindow.ShowChildDialog(xmlEditorWindow).Value)
                return null;

            pluginRef.PartArguments = xmlEditorWindow.Xml;
            return null;
        }

    }
}
