/*
 * Exposes the Welcome screen's localized text as static string properties, each fetching one named
 * entry from the embedded resources through a single lazily created ResourceManager. Every getter
 * passes the shared culture override, so setting Culture changes what all later reads return,
 * while leaving it null defers to the thread's current UI culture. No string is cached here: each
 * read goes back through the manager, which handles culture fallback and its own resource-set
 * caching. Other Welcome code reads these values directly, for example formatting WelcomeTitle
 * with a first name and choosing a greeting by the hour.
 */
namespace Prism.Applications.Desktop.Common.AppWindow.Welcome
{
    /// <summary>
    /// Marked as output of the strongly typed resource builder and as non-user code, so the
    /// debugger steps over these accessors, and regenerating from the resource file replaces any
    /// hand edits made here.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    public class WelcomeResources
    {
        /// <summary>
        /// Single manager shared by every property below; it stays null until the first read of
        /// ResourceManager creates and stores it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Culture handed to every GetString call; null, the default, makes the manager use the
        /// current thread's UI culture for each lookup.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The constructor is internal and the class has no instance state, so all access goes
        /// through the static members.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WelcomeResources()
        {
        }

        /// <summary>
        /// Hidden from ordinary member listings in editors that honour EditorBrowsable; callers
        /// normally read the typed string properties instead of using the manager directly.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation without a lock: two threads reading first at the same moment may
                // each build a manager, and the field keeps whichever assignment lands last.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must match the manifest name of the embedded resources in this
                    // assembly; if it does not, string lookups throw
                    // MissingManifestResourceException once no resource set can be found anywhere
                    // in the culture chain.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Prism.Applications.Desktop.Common.AppWindow.Welcome.WelcomeResources", typeof(WelcomeResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The field is static, so a value set here applies to every thread and every property; for
        /// example, setting fr-FR makes each lookup try fr-FR, then fr, then the neutral resources,
        /// whatever the UI culture is.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Assigning null restores lookup by the current UI culture on the very next read,
                // since nothing has been cached per string.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Each key is a literal string matched case-sensitively by default, so renaming this
        /// property leaves the lookup unchanged, while renaming the entry in the resource file
        /// makes the getter return null.
        /// </summary>
        public static string AppSelection_RennetiaManagerTitle
        {
            get
            {
                // GetString returns null rather than an empty string when neither the requested
                // culture nor any fallback, including the neutral resources, defines this key.
                return ResourceManager.GetString("AppSelection_RennetiaManagerTitle", resourceCulture);
            }
        }

        /// <summary>
        /// Tooltip text is a separate entry from the title, so the two can be translated or changed
        /// independently of each other.
        /// </summary>
        public static string AppSelection_RennetiaManagerTooltip
        {
            get
            {
                return ResourceManager.GetString("AppSelection_RennetiaManagerTooltip", resourceCulture);
            }
        }

        public static string AppSelection_PrismCubedTitle
        {
            get
            {
                // Because the manager is consulted on every get, a change to Culture is reflected
                // by the next read of this property without any reset.
                return ResourceManager.GetString("AppSelection_PrismCubedTitle", resourceCulture);
            }
        }

        public static string AppSelection_PrismCubedTooltip
        {
            get
            {
                return ResourceManager.GetString("AppSelection_PrismCubedTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Back and BackTooltip are general entries distinct from NewDocument_Back and
        /// NewDocument_BackTooltip, which are looked up under their own keys and may hold different
        /// text.
        /// </summary>
        public static string Back
        {
            get
            {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }

        public static string BackTooltip
        {
            get
            {
                return ResourceManager.GetString("BackTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The caption and its tooltip are stored as two entries; neither is formatted here, so the
        /// text comes back exactly as stored in the resources.
        /// </summary>
        public static string BrowseFileSystemCaption
        {
            get
            {
                return ResourceManager.GetString("BrowseFileSystemCaption", resourceCulture);
            }
        }

        public static string BrowseFileSystemTooltip
        {
            get
            {
                return ResourceManager.GetString("BrowseFileSystemTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The RenneTia_Build_ entries share a prefix but are fetched one by one; none falls back
        /// to another key, so the resource file has to carry each of them.
        /// </summary>
        public static string RenneTia_Build_ConnectionEstablished
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_ConnectionEstablished", resourceCulture);
            }
        }

        public static string RenneTia_Build_EndingDimensionOptimization
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_EndingDimensionOptimization", resourceCulture);
            }
        }

        public static string RenneTia_Build_Finished
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_Finished", resourceCulture);
            }
        }

        /// <summary>
        /// Like every other property here, a missing entry for this key gives null only for this
        /// property and leaves the rest of the group unaffected.
        /// </summary>
        public static string RenneTia_Build_GetReader
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_GetReader", resourceCulture);
            }
        }

        public static string RenneTia_Build_OptimizingDimension
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_OptimizingDimension", resourceCulture);
            }
        }

        public static string RenneTia_Build_Preparing
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_Preparing", resourceCulture);
            }
        }

        /// <summary>
        /// Preparing, PreparingDimensionOptimization, PreparingTable and PreparingToCastADimension
        /// are four independent keys; none is built from another.
        /// </summary>
        public static string RenneTia_Build_PreparingDimensionOptimization
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_PreparingDimensionOptimization", resourceCulture);
            }
        }

        public static string RenneTia_Build_PreparingTable
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_PreparingTable", resourceCulture);
            }
        }

        public static string RenneTia_Build_PreparingToCastADimension
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_PreparingToCastADimension", resourceCulture);
            }
        }

        /// <summary>
        /// Returned exactly as stored with no arguments applied, so any value shown alongside it
        /// has to be added outside this class.
        /// </summary>
        public static string RenneTia_Build_RowID
        {
            get
            {
                return ResourceManager.GetString("RenneTia_Build_RowID", resourceCulture);
            }
        }

        /// <summary>
        /// The five greeting entries are picked by hour in WelcomeViewTitle.GreetingProvider; this
        /// one covers hours 13 through 17, so a clock reading of 15:40 returns it.
        /// </summary>
        public static string GoodAfternoon
        {
            get
            {
                return ResourceManager.GetString("GoodAfternoon", resourceCulture);
            }
        }

        /// <summary>
        /// Chosen by GreetingProvider for hours 6 and 7, the narrowest of the five ranges.
        /// </summary>
        public static string GoodDawn
        {
            get
            {
                return ResourceManager.GetString("GoodDawn", resourceCulture);
            }
        }

        /// <summary>
        /// Chosen by GreetingProvider for hours 18 through 22; at 22:59 this is still the result,
        /// while 23:00 switches to GoodNight.
        /// </summary>
        public static string GoodEvening
        {
            get
            {
                return ResourceManager.GetString("GoodEvening", resourceCulture);
            }
        }

        /// <summary>
        /// Chosen by GreetingProvider for hours 8 through 12, so noon itself still reads as
        /// morning.
        /// </summary>
        public static string GoodMorning
        {
            get
            {
                return ResourceManager.GetString("GoodMorning", resourceCulture);
            }
        }

        /// <summary>
        /// Chosen by GreetingProvider for hours 0 through 5 and for hour 23, so it spans midnight.
        /// </summary>
        public static string GoodNight
        {
            get
            {
                return ResourceManager.GetString("GoodNight", resourceCulture);
            }
        }

        public static string Guest
        {
            get
            {
                return ResourceManager.GetString("Guest", resourceCulture);
            }
        }

        /// <summary>
        /// The intro skip title and tooltip use keys distinct from
        /// NewDocument_RenneTiaIntro_SkipTitle and its tooltip, so the two skip actions can carry
        /// different wording.
        /// </summary>
        public static string Intro_SkipTitle
        {
            get
            {
                return ResourceManager.GetString("Intro_SkipTitle", resourceCulture);
            }
        }

        public static string Intro_SkipTooltip
        {
            get
            {
                return ResourceManager.GetString("Intro_SkipTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Intro pages are stored as a separate title and body entry per page, two pages here;
        /// nothing builds keys from a page number, so a further page needs its own entries and its
        /// own properties.
        /// </summary>
        public static string IntroText_Page1Body
        {
            get
            {
                return ResourceManager.GetString("IntroText_Page1Body", resourceCulture);
            }
        }

        public static string IntroText_Page1Title
        {
            get
            {
                return ResourceManager.GetString("IntroText_Page1Title", resourceCulture);
            }
        }

        public static string IntroText_Page2Body
        {
            get
            {
                return ResourceManager.GetString("IntroText_Page2Body", resourceCulture);
            }
        }

        public static string IntroText_Page2Title
        {
            get
            {
                return ResourceManager.GetString("IntroText_Page2Title", resourceCulture);
            }
        }

        public static string LastAccessed
        {
            get
            {
                return ResourceManager.GetString("LastAccessed", resourceCulture);
            }
        }

        public static string LoadTitle
        {
            get
            {
                return ResourceManager.GetString("LoadTitle", resourceCulture);
            }
        }

        public static string NewDocument_Back
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Back", resourceCulture);
            }
        }

        public static string NewDocument_BackTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_BackTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Finish entries exist under the Blank, RenneTia and ExistingDatasource prefixes as well
        /// as the general NewDocument_Finish, each paired with its own tooltip key.
        /// </summary>
        public static string NewDocument_Blank_Finish
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Blank_Finish", resourceCulture);
            }
        }

        public static string NewDocument_Blank_FinishTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Blank_FinishTooltip", resourceCulture);
            }
        }

        public static string NewDocument_ConfigureConnection
        {
            get
            {
                return ResourceManager.GetString("NewDocument_ConfigureConnection", resourceCulture);
            }
        }

        public static string NewDocument_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Desc", resourceCulture);
            }
        }

        /// <summary>
        /// The RenneTia source labels (Access, CSV, Excel, MySQL, ODBC, Oracle, SqlServer) are
        /// separate from the LiveConnection ones such as NewDocument_LiveConnection_MySQL, so the
        /// same source name can be worded differently in each list.
        /// </summary>
        public static string NewDocument_RenneTia_Access
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Access", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_AddMoreData
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_AddMoreData", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_AddMoreDataTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_AddMoreDataTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Build, Build_Desc and Build_Title are three separate keys; one missing entry returns
        /// null on its own without affecting the other two.
        /// </summary>
        public static string NewDocument_RenneTia_Build
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Build", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Build_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Build_Desc", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Build_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Build_Title", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_BuildError_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_BuildError_Title", resourceCulture);
            }
        }

        /// <summary>
        /// The success subtitle comes as a single-table and a multi-table entry; this class does no
        /// pluralising, so choosing between the two happens outside it.
        /// </summary>
        public static string NewDocument_RenneTia_BuildSuccessful_SubTitleMultiTables
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_BuildSuccessful_SubTitleMultiTables", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_BuildSuccessful_SubTitleSingleTable
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_BuildSuccessful_SubTitleSingleTable", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_BuildSuccessful_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_BuildSuccessful_Title", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_BuildTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_BuildTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// The RenneTia page and its intro each have their own Cancel entry, and the intro also has
        /// a CancelTitle key, giving two strings for that step.
        /// </summary>
        public static string NewDocument_RenneTia_Cancel
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Cancel", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_CancelTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_CancelTooltip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_CSV
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_CSV", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Desc", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Excel
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Excel", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Finish
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Finish", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_FinishTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_FinishTooltip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_MySQL
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_MySQL", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_NextTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_NextTooltip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_ODBC
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_ODBC", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Oracle
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Oracle", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_RetryBuild
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_RetryBuild", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_RetryBuildTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_RetryBuildTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// ShowDiagram and its tooltip, like RetryBuild and AddMoreData above, come as label and
        /// tooltip pairs under the same prefix.
        /// </summary>
        public static string NewDocument_RenneTia_ShowDiagram
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_ShowDiagram", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_ShowDiagramTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_ShowDiagramTooltip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Skip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Skip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_SqlServer
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_SqlServer", resourceCulture);
            }
        }

        public static string NewDocument_RenneTia_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTia_Title", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_AdvantagesDesc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_AdvantagesDesc", resourceCulture);
            }
        }

        /// <summary>
        /// The advantages section keeps its title and description as separate keys, just as the
        /// intro keeps Title and Content apart.
        /// </summary>
        public static string NewDocument_RenneTiaIntro_AdvantagesTitle
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_AdvantagesTitle", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_Cancel
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_Cancel", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_CancelTitle
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_CancelTitle", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_Content
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_Content", resourceCulture);
            }
        }

        /// <summary>
        /// Returned as plain text; turning it into a Uri, and handling a malformed value or a null
        /// from a missing entry, is left to the caller.
        /// </summary>
        public static string NewDocument_RenneTiaIntro_HelpUri
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_HelpUri", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_NextTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_NextTooltip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_SkipTitle
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_SkipTitle", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_SkipTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_SkipTooltip", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaIntro_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaIntro_Title", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaPost_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaPost_Desc", resourceCulture);
            }
        }

        public static string NewDocument_RenneTiaPost_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_RenneTiaPost_Title", resourceCulture);
            }
        }

        public static string NewDocument_ExistingDatasource_Finish
        {
            get
            {
                return ResourceManager.GetString("NewDocument_ExistingDatasource_Finish", resourceCulture);
            }
        }

        public static string NewDocument_ExistingDatasource_FinishTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_ExistingDatasource_FinishTooltip", resourceCulture);
            }
        }

        public static string NewDocument_Finish
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Finish", resourceCulture);
            }
        }

        public static string NewDocument_FinishTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_FinishTooltip", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_Desc", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other HelpUri entries, each culture's resources can hold a different address,
        /// since the value is looked up per culture like any other string.
        /// </summary>
        public static string NewDocument_LiveConnection_HelpUri
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_HelpUri", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_MySQL
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_MySQL", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_NextTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_NextTooltip", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_OLAP_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_OLAP_Desc", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_OLAP_HelpUri
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_OLAP_HelpUri", resourceCulture);
            }
        }

        /// <summary>
        /// OLAP2000 and OLAP2005, like SQL2000 and SQL2005 below, are separate keys per server
        /// version; supporting another version takes a new entry and a new property.
        /// </summary>
        public static string NewDocument_LiveConnection_OLAP2000
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_OLAP2000", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_OLAP2005
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_OLAP2005", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_Oracle
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_Oracle", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_SQL2000
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_SQL2000", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_SQL2005
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_SQL2005", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_SwitchToRenneTia
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_SwitchToRenneTia", resourceCulture);
            }
        }

        public static string NewDocument_LiveConnection_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_LiveConnection_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Main page text mixes title and description pairs, for RenneTia and Live, with single
        /// entries for Blank and ExistinConnection.
        /// </summary>
        public static string NewDocument_MainPage_Blank
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPage_Blank", resourceCulture);
            }
        }

        public static string NewDocument_MainPage_RenneTia_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPage_RenneTia_Desc", resourceCulture);
            }
        }

        public static string NewDocument_MainPage_RenneTia_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPage_RenneTia_Title", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup uses the exact spelling ExistinConnection, so the resource entry must carry
        /// that same name; changing either side alone makes this return null.
        /// </summary>
        public static string NewDocument_MainPage_ExistinConnection
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPage_ExistinConnection", resourceCulture);
            }
        }

        public static string NewDocument_MainPage_Live_Desc
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPage_Live_Desc", resourceCulture);
            }
        }

        public static string NewDocument_MainPage_Live_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPage_Live_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Separate Next tooltips exist for the main page's two routes and for the RenneTia,
        /// RenneTiaIntro and LiveConnection pages, besides the general NewDocument_NextTooltip.
        /// </summary>
        public static string NewDocument_MainPageToRenneTiaNextTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPageToRenneTiaNextTooltip", resourceCulture);
            }
        }

        public static string NewDocument_MainPageToLiveConnectionNextTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_MainPageToLiveConnectionNextTooltip", resourceCulture);
            }
        }

        public static string NewDocument_Next
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Next", resourceCulture);
            }
        }

        public static string NewDocument_NextTooltip
        {
            get
            {
                return ResourceManager.GetString("NewDocument_NextTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Only Next has a paired tooltip among these navigation entries; Prev is a single key with
        /// no tooltip in this class.
        /// </summary>
        public static string NewDocument_Prev
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Prev", resourceCulture);
            }
        }

        public static string NewDocument_SelectDatasourceWaterMark
        {
            get
            {
                return ResourceManager.GetString("NewDocument_SelectDatasourceWaterMark", resourceCulture);
            }
        }

        public static string NewDocument_Title
        {
            get
            {
                return ResourceManager.GetString("NewDocument_Title", resourceCulture);
            }
        }

        /// <summary>
        /// The OpenDocument_LoadingItem_ entries are read one at a time; ItemCompletedMessage and
        /// ItemErrorMessage come back unformatted, so any item details they mention are inserted
        /// outside this class.
        /// </summary>
        public static string OpenDocument_LoadingItem_Attributes
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Attributes", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_Caching
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Caching", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_Completed
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Completed", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_Downloading
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Downloading", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_ItemCompletedMessage
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_ItemCompletedMessage", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_ItemErrorMessage
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_ItemErrorMessage", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_Metadata
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Metadata", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_Pages
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Pages", resourceCulture);
            }
        }

        public static string OpenDocument_LoadingItem_Validating
        {
            get
            {
                return ResourceManager.GetString("OpenDocument_LoadingItem_Validating", resourceCulture);
            }
        }

        public static string RecentDocuments
        {
            get
            {
                return ResourceManager.GetString("RecentDocuments", resourceCulture);
            }
        }

        /// <summary>
        /// Support entries come as label and tooltip pairs for Blog, ContactUs, DemoRequest,
        /// Forums, Tutorials and UserGuide.
        /// </summary>
        public static string Support_Blog
        {
            get
            {
                return ResourceManager.GetString("Support_Blog", resourceCulture);
            }
        }

        public static string Support_BlogTooltip
        {
            get
            {
                return ResourceManager.GetString("Support_BlogTooltip", resourceCulture);
            }
        }

        public static string Support_ContactUs
        {
            get
            {
                return ResourceManager.GetString("Support_ContactUs", resourceCulture);
            }
        }

        public static string Support_ContactUsTooltip
        {
            get
            {
                return ResourceManager.GetString("Support_ContactUsTooltip", resourceCulture);
            }
        }

        public static string Support_DemoRequest
        {
            get
            {
                return ResourceManager.GetString("Support_DemoRequest", resourceCulture);
            }
        }

        public static string Support_DemoRequestTooltip
        {
            get
            {
                return ResourceManager.GetString("Support_DemoRequestTooltip", resourceCulture);
            }
        }

        public static string Support_Forums
        {
            get
            {
                return ResourceManager.GetString("Support_Forums", resourceCulture);
            }
        }

        public static string Support_ForumsTooltip
        {
            get
            {
                return ResourceManager.GetString("Support_ForumsTooltip", resourceCulture);
            }
        }

        public static string Support_Tutorials
        {
            get
            {
                return ResourceManager.GetString("Support_Tutorials", resourceCulture);
            }
        }

        public static string Support_TutorialsTooltip
        {
            get
            {
                return ResourceManager.GetString("Support_TutorialsTooltip", resourceCulture);
            }
        }

        public static string Support_UserGuide
        {
            get
            {
                return ResourceManager.GetString("Support_UserGuide", resourceCulture);
            }
        }

        public static string Support_UserGuideTooltip
        {
            get
            {
                return ResourceManager.GetString("Support_UserGuideTooltip", resourceCulture);
            }
        }

        /// <summary>
        /// Header text is looked up independently of the tab identifiers WelcomeViewModel stores
        /// (samples, help, new, open), so changing a header's wording does not affect which tab is
        /// selected.
        /// </summary>
        public static string TabHeader_Help
        {
            get
            {
                return ResourceManager.GetString("TabHeader_Help", resourceCulture);
            }
        }

        public static string TabHeader_New
        {
            get
            {
                return ResourceManager.GetString("TabHeader_New", resourceCulture);
            }
        }

        public static string TabHeader_Open
        {
            get
            {
                return ResourceManager.GetString("TabHeader_Open", resourceCulture);
            }
        }

        public static string TabHeader_Samples
        {
            get
            {
                return ResourceManager.GetString("TabHeader_Samples", resourceCulture);
            }
        }

        /// <summary>
        /// Distinct from OpenDocument_LoadingItem_Validating; each key is fetched on its own, so
        /// the two can differ.
        /// </summary>
        public static string Validating
        {
            get
            {
                return ResourceManager.GetString("Validating", resourceCulture);
            }
        }

        /// <summary>
        /// WelcomeViewTitle.TitleProvider uses this as a composite format string with one argument,
        /// the first name, so a localized value needs {0} to show the name and must double any
        /// literal braces; if the entry is missing, string.Format receives null and throws.
        /// </summary>
        public static string WelcomeTitle
        {
            get
            {
                return ResourceManager.GetString("WelcomeTitle", resourceCulture);
            }
        }
    }
}
