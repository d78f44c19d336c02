/*
 * Builds the script elements used to produce SQL Server text, and defines two of them: a numeric
 * literal and a string literal. A single factory instance is created on the first request under a
 * mutex and hands out elements by name. Four names are built in code as new objects on each call.
 * Any other name is read from an XML resource embedded in the executing assembly, and a clone of
 * it is kept in the instance's cache. The literal elements render their value through StringValue.
 * Both support a deep Clone and a ReferencesClone that also records copies of the elements a
 * caller marked in an index.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.IO;
using System.Reflection;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Data;


namespace Prism.Libraries.QuestionComposition.Databases.QuickBase.Translation
{
    /// <summary>
    /// Creates the unit elements of SQL Server
    /// </summary>
    public class SqlServerElementFactory : ISqlElementFactory
    {
        /// <summary>
        /// The cache of the existing elements.
        /// </summary>
        public ElementsFileCaching cache;

        /// <summary>
        /// Set on the first call to getSqlServerElementFactory so that only that call constructs
        /// the instance; it is read and written only while factoryLock is held.
        /// </summary>
        private static bool flag = false;
        private static SqlServerElementFactory sqlServerElementFactory = null;
        /// <summary>
        /// An unnamed mutex, static and so shared by every caller in the process, used only to
        /// serialize the first-time check and creation.
        /// </summary>
        private static Mutex factoryLock = new Mutex();

        /// <summary>
        /// Private, so instances come only from getSqlServerElementFactory; the instance owns its
        /// own element cache.
        /// </summary>
        private SqlServerElementFactory()
	    {
            cache = new ElementsFileCaching();
	    }

        /// <summary>
        /// Returns the 1 instance of the class
        /// </summary>
        /// <returns>singleton Object of SqlServerElementFactory</returns>
        public static SqlServerElementFactory getSqlServerElementFactory()
        {
            // Blocks until no other thread is inside the check, so two threads calling at once
            // cannot both see flag as false and build two instances.
            factoryLock.WaitOne();
            try
            {
                if (flag == false)
                {
                    flag = true;
                    sqlServerElementFactory = new SqlServerElementFactory();
                }
            }
            finally
            {
                // Released in finally so that an exception inside the check does not leave the
                // mutex held by this thread.
                factoryLock.ReleaseMutex();
            }

            // Read after the mutex is released; every call after the first returns the same
            // instance.
            return sqlServerElementFactory;
        }

       /// <summary>
        /// Creates the element based on its name.
       /// </summary>
       /// <param name="name"> The name of the element.</param>
       /// <returns>The element which is created.</returns>
        public IElement CreateElement(string name)
        {
            // The single instance is shared across threads, so locking it keeps cache lookups and
            // stores from interleaving.
            lock (this)
            {
                // Matched without regard to case, so "Select" and "SELECT" both give a new Select.
                // These four types are built in code with fresh state on every call and never
                // touch the cache. A null name throws NullReferenceException here.
                switch (name.ToLower())
                {
                    case "select": return new Select("Select");
                    // A string literal starts with an empty value and quoting on; callers such as
                    // the script generator set Value and UseQuat afterwards.
                    case "staticstringelement": return new StaticStringElement("", "StaticStringElement");
                    case "staticnumericelement": return new StaticNumericElement(0, "StaticNumericElement");
                    case "calculatedcolumn": return new CalculatedColumn(null, "CalculatedColumn");
                }

                // Unlike the switch, the cache key and the resource file name use the name exactly
                // as passed.
                string xmlFileName = name + ".xml";
                IElement requestedElement = this.cache[name];
                if (requestedElement == null)
                {
                    Assembly dllAssembly = Assembly.GetExecutingAssembly();
                    // The resource is looked up under a fixed prefix plus the file name; for
                    // example, the name InnerJoinNew is read from the resource ending in
                    // Resources.InnerJoinNew.xml.
                    Stream dllStream = dllAssembly.GetManifestResourceStream("Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation.Resources." + xmlFileName);
                    ElementReader dllReader = new ElementReader(dllStream);
                    requestedElement = dllReader.creatElement();
                    // The cache stores its own clone, so the element returned to this caller can
                    // have its parameters filled in, as the translators do, without changing the
                    // stored copy.
                    this.cache.Store((IElement)((ICloneable)requestedElement).Clone());
                    dllStream.Close();
                }
                
                return requestedElement;
            }
        }
    }

    /// <summary>
    /// Represents a static number element
    /// </summary>
    public sealed class StaticNumericElement : Element, IStaticNumericElement
    {
        /// <summary>
        /// Held as object so that any boxed number, such as a precision or scale set by the script
        /// generator, can be stored; it is formatted only when StringValue runs.
        /// </summary>
        private object val;

        /// <summary>
        /// Internal, so these elements come from the factory or from Clone; Type is fixed whatever
        /// name is given.
        /// </summary>
        internal StaticNumericElement(object val, string name)
        {
            this.val = val;
            base.Type = "StaticNumericElement";
            base.Name = name;
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public object Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }

        /// <summary>
        /// Converts the element to string value
        /// </summary>
        /// <returns>The element as a string</returns>
        public override string StringValue()
        {
            // Rendering is left to the shared helper, so the text depends only on Value and not on
            // parameters or tags.
            return Databases.Translation.Helpers.FormatStaticNumber(this.Value);
        }

        /// <summary>
        /// Creates a deep copy of the element
        /// </summary>
        /// <returns>The cloned element</returns>
        public override object Clone()
        {
            // The copy starts with the same value reference and name; parameters and tags are then
            // rebuilt one by one, so the copy does not share the source's lists.
            StaticNumericElement temporaryElement = new StaticNumericElement(val, this.Name);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter temporaryParameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                temporaryParameter.Optional = this.Parameters[i].Optional;
                temporaryParameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    // Each non-null parameter value is cloned in turn, so every element nested in
                    // a parameter must implement ICloneable or the cast throws
                    // InvalidCastException; null values stay null.
                    temporaryParameter.Value = (IElement)((ICloneable)(this.Parameters[i].Value)).Clone();
                }
                temporaryElement.Parameters.Add(temporaryParameter);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag temporaryTag = new Tag(this.Tags[i].Name);
                // Tag values are copied by assignment, not cloned.
                temporaryTag.Value = this.Tags[i].Value;
                temporaryElement.Tags.Add(temporaryTag);
            }

            // The base properties the constructor does not set are copied as they are, including
            // the stored NumberOfParameters and NumberOfTags.
            temporaryElement.Name = this.Name;
            temporaryElement.Expression = this.Expression;
            temporaryElement.Type = this.Type;
            temporaryElement.NumberOfParameters = this.NumberOfParameters;
            temporaryElement.NumberOfTags = this.NumberOfTags;
            temporaryElement.TypesExplorer = this.TypesExplorer;

            return temporaryElement;
        }

        /// <summary>
        /// Creates new element with the same references.
        /// </summary>
        /// <param name="referencesList">The references list</param>
        /// <param name="index">Hashtable</param>
        /// <returns>cloned IElement type of element</returns>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            // Builds the same copy as Clone, except that parameter values are copied with
            // ReferencesClone using the same list and index, so the marking reaches the whole
            // tree.
            StaticNumericElement temporaryElement = new StaticNumericElement(val, this.Name);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter temporaryParameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                temporaryParameter.Optional = this.Parameters[i].Optional;
                temporaryParameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    // This recursion runs before this element is checked below, so copies of
                    // marked descendants are appended to referencesList before the copy of a
                    // marked ancestor.
                    temporaryParameter.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                temporaryElement.Parameters.Add(temporaryParameter);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag temporaryTag = new Tag(this.Tags[i].Name);
                temporaryTag.Value = this.Tags[i].Value;
                temporaryElement.Tags.Add(temporaryTag);
            }

            temporaryElement.Name = this.Name;
            temporaryElement.Expression = this.Expression;
            temporaryElement.Type = this.Type;
            temporaryElement.NumberOfParameters = this.NumberOfParameters;
            temporaryElement.NumberOfTags = this.NumberOfTags;
            temporaryElement.TypesExplorer = this.TypesExplorer;
            // The index holds original elements. When this original is in it, the new copy is
            // appended so the caller can find copies of the elements it marked. The index is only
            // read here.
            if (index.Contains(this))
            {
                referencesList.Add(temporaryElement);
            }

            return temporaryElement;
        }
    }

    /// <summary>
    /// Represents a static string element
    /// </summary>
    public sealed class StaticStringElement : Element, IStaticStringElement
    {
        /// <summary>
        /// May be null; StringBuilder treats a null string as empty, so StringValue then gives N''
        /// or an empty string.
        /// </summary>
        private string val;

        /// <summary>
        /// Specifies wheter the to use quotes.
        /// </summary>
        public bool useQuote;

        /// <summary>
        /// Quoting is on by default, so a new literal renders as an N-prefixed quoted string until
        /// UseQuat is set to false.
        /// </summary>
        internal StaticStringElement(string val, string name)
        {
            this.val = val;
            base.Type = "StaticStringElement";
            base.Name = name;
            useQuote = true;
        }

        /// <summary>
        /// Gets or sets the value
        /// </summary>
        public string Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use quate
        /// </summary>
        public bool UseQuat
        {
            // Reads and writes the same flag as the public useQuote field.
            get
            {
                return useQuote;
            }
            set
            {
                useQuote = value;
            }
        }

        /// <summary>
        /// Converts the element to string value
        /// </summary>
        /// <returns>The element as a string</returns>
        public override string StringValue()
        {
            // With quoting on, each single quote is doubled and the result wrapped as a Unicode
            // literal, so O'Brien becomes N'O''Brien'. With quoting off, the value is written raw,
            // which is how the generator writes schema names.
            StringBuilder sb = new StringBuilder(this.Value);
            if (useQuote)
            {
                sb = sb.Replace("'", "''");
                return "N'" + sb.ToString() + "'";
            }
            return sb.ToString();
        }

        /// <summary>
        /// Creates a deep copy of the element
        /// </summary>
        /// <returns>The cloned element</returns>
        public override object Clone()
        {
            StaticStringElement temporaryElement = new StaticStringElement(val, this.Name);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter temporaryParameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                temporaryParameter.Optional = this.Parameters[i].Optional;
                temporaryParameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    temporaryParameter.Value = (IElement)((ICloneable)(this.Parameters[i].Value)).Clone();
                }
                temporaryElement.Parameters.Add(temporaryParameter);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag temporaryTag = new Tag(this.Tags[i].Name);
                temporaryTag.Value = this.Tags[i].Value;
                temporaryElement.Tags.Add(temporaryTag);
            }

            // The quote flag is copied too, so an unquoted element such as a schema name stays
            // unquoted in the copy.
            temporaryElement.useQuote = this.useQuote;
            temporaryElement.Name = this.Name;
            temporaryElement.Expression = this.Expression;
            temporaryElement.Type = this.Type;
            temporaryElement.NumberOfParameters = this.NumberOfParameters;
            temporaryElement.NumberOfTags = this.NumberOfTags;
            temporaryElement.TypesExplorer = this.TypesExplorer;
            
            return temporaryElement;
        }

        /// <summary>
        /// Creates new element with the same references.
        /// </summary>
        /// <param name="referencesList">The references list</param>
        /// <param name="index">Hashtable</param>
        /// <returns>cloned IElement type of element</returns>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            // Makes the same copy as Clone, but parameter values are copied through
            // ReferencesClone. The copy is recorded in referencesList only when this original is a
            // key in index.
            StaticStringElement temporaryElement = new StaticStringElement(val, this.Name);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                Parameter temporaryParameter = new Parameter(this.Parameters[i].Name, this.Parameters[i].Type);
                temporaryParameter.Optional = this.Parameters[i].Optional;
                temporaryParameter.Structure = this.Parameters[i].Structure;
                if (this.Parameters[i].Value != null)
                {
                    temporaryParameter.Value = this.Parameters[i].Value.ReferencesClone(referencesList, index);
                }
                temporaryElement.Parameters.Add(temporaryParameter);
            }

            for (int i = 0; i < this.Tags.Count; i++)
            {
                Tag temporaryTag = new Tag(this.Tags[i].Name);
                temporaryTag.Value = this.Tags[i].Value;
                temporaryElement.Tags.Add(temporaryTag);
            }

            temporaryElement.useQuote = this.useQuote;
            temporaryElement.Name = this.Name;
            temporaryElement.Expression = this.Expression;
            temporaryElement.Type = this.Type;
            temporaryElement.NumberOfParameters = this.NumberOfParameters;
            temporaryElement.NumberOfTags = this.NumberOfTags;
            temporaryElement.TypesExplorer = this.TypesExplorer;
            if (index.Contains(this))
            {
                referencesList.Add(temporaryElement);
            }

            return temporaryElement;
        }
    }
}
