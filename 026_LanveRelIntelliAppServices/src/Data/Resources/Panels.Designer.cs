namespace LanveRel.IntelliAppServices.Data.Resources {
    /// <summary>
    ///   Una classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Panels {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Panels() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LanveRel.IntelliAppServices.Data.Resources.Panels", typeof(Panels).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Background.
        /// </summary>
        internal static string BgPanel_Caption {
            get {
                return ResourceManager.GetString("BgPanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Panel di sfondo generico.
        /// </summary>
        internal static string BgPanel_Desc {
            get {
                return ResourceManager.GetString("BgPanel_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Calendar.
        /// </summary>
        internal static string CalendarPanel_Caption {
            get {
                return ResourceManager.GetString("CalendarPanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Calendar panel.
        /// </summary>
        internal static string CalendarPanel_Tooltip {
            get {
                return ResourceManager.GetString("CalendarPanel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Color.
        /// </summary>
        internal static string ColorPanel_Caption {
            get {
                return ResourceManager.GetString("ColorPanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colore visivo dei dati.
        /// </summary>
        internal static string ColorPanel_Tooltip {
            get {
                return ResourceManager.GetString("ColorPanel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Columns.
        /// </summary>
        internal static string ColumnsPanel_Caption {
            get {
                return ResourceManager.GetString("ColumnsPanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Colonne dell&apos;area di lavoro.
        /// </summary>
        internal static string ColumnsPanel_Desc {
            get {
                return ResourceManager.GetString("ColumnsPanel_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista.
        /// </summary>
        internal static string ListPanel_Caption {
            get {
                return ResourceManager.GetString("ListPanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lista di valori.
        /// </summary>
        internal static string ListPanel_Tooltip {
            get {
                return ResourceManager.GetString("ListPanel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Measure.
        /// </summary>
        internal static string MeasurePanel {
            get {
                return ResourceManager.GetString("MeasurePanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Measure panel.
        /// </summary>
        internal static string MeasurePanel_Tooltip {
            get {
                return ResourceManager.GetString("MeasurePanel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Measures.
        /// </summary>
        internal static string MeasuresPanel {
            get {
                return ResourceManager.GetString("MeasuresPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Measures panel.
        /// </summary>
        internal static string MeasuresPanel_Tooltip {
            get {
                return ResourceManager.GetString("MeasuresPanel_Tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Righe.
        /// </summary>
        internal static string RowsPanel_Caption {
            get {
                return ResourceManager.GetString("RowsPanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Righe dell&apos;area di lavoro.
        /// </summary>
        internal static string RowsPanel_Desc {
            get {
                return ResourceManager.GetString("RowsPanel_Desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Size.
        /// </summary>
        internal static string SizePanel_Caption {
            get {
                return ResourceManager.GetString("SizePanel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Size panel.
        /// </summary>
        internal static string SizePanel_Tooltip {
            get {
                return ResourceManager.GetString("SizePanel_Tooltip", resourceCulture);
            }
        }
    }
}
