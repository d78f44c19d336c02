/*
 * Declares the wizard package to the Prism AES runtime entirely through attributes; the class body
 * holds only an empty constructor. The attributes name and version the package and list the
 * floating views it offers. They also list the host application types it supports, combined by
 * bitwise OR into one flags value, and the message types it supplies, among them the AddDatasource
 * command.
 */
using System;
using Prism.Runtime.AES.Packages;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LanveRel.InformationSourceWizard.Views.NewDataSource;
using LanveRel.InformationSourceWizard.Views.ODBC;
using LanveRel.InformationSourceWizard.Views.Excel;
using LanveRel.InformationSourceWizard.Views.CSV;
using LanveRel.InformationSourceWizard.Views.Database;
using LanveRel.InformationSourceWizard.Views.Filter;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;
using LanveRel.InformationSourceWizard.Views.DatasourceProperties;
using LanveRel.InformationSourceWizard.Views.ManageDataSourceContent;
using LanveRel.InformationSourceWizard.Views.Google;
using LanveRel.InformationSourceWizard.Views;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager;

namespace LanveRel.InformationSourceWizard
{
    // Each view that the code here opens as a floating modal appears among the FloatingViewType
    // entries below. That means NewConnectionView from AddDatasource, and CSVView,
    // SpreadSheetFileView and DatabaseView from PropertiesWizardHandler. AddDatasource is listed
    // among the MessageType entries with the other commands.
    [PrimaryPackage]
    [Version("1.0.0")]

    [Name("LanveRel.InformationSourceWizard")]

    // Implementing Classes
    [FloatingViewType(typeof(DelimitedEditorView))]
    [FloatingViewType(typeof(NewConnectionView))]
    [FloatingViewType(typeof(CSVView))]
    [FloatingViewType(typeof(FormatView))]
    [FloatingViewType(typeof(NewDataSourceView))]
    [FloatingViewType(typeof(DatabaseView))]
    [FloatingViewType(typeof(ConnectionPropertiesView))]
    [FloatingViewType(typeof(ConnectToDataBaseView))]
    [FloatingViewType(typeof(DatasourcePropertiesView))]
    [FloatingViewType(typeof(SpreadSheetFileView))]
    [FloatingViewType(typeof(ManageDataSourceContentView))]
    [FloatingViewType(typeof(ManageFieldDifferencesView))]
    [FloatingViewType(typeof(OdbcConnectionStringView))]
    [FloatingViewType(typeof(PasswordView))]
    [FloatingViewType(typeof(ConnectToGoogleDatabaseView))]
    [FloatingViewType(typeof(FilterView))]

    [SupportedHostType(
        Prism.Runtime.AES.HostApplicationType.BISERVER |
        Prism.Runtime.AES.HostApplicationType.BISTUDIO |
        Prism.Runtime.AES.HostApplicationType.CLOUD |
        Prism.Runtime.AES.HostApplicationType.BIVIEWER |
        Prism.Runtime.AES.HostApplicationType.DISOLVESLICK |
        Prism.Runtime.AES.HostApplicationType.INFOSUITE)]

    [MessageType(typeof(CreateInfosource))]
    [MessageType(typeof(EditInfosource))]
    [MessageType(typeof(AddDatasource))]
    [MessageType(typeof(EditDatasource))]
    [MessageType(typeof(EditFieldUpdates))]
    [MessageType(typeof(OpenCSV))]
    [MessageType(typeof(OpenExcel))]
    [MessageType(typeof(OpenAccess))]
    [MessageType(typeof(AppendDatasource))]
    [MessageType(typeof(AppendFile))]
    [MessageType(typeof(ManageContent))]
    [MessageType(typeof(AutoReplaceEmbeddedContent))]   
    
    public class InformationSourceWizardPackage : Package 
    {
        #region Constructors & Destructors

        /// <summary>
        /// An ctor.
        /// </summary>
        public InformationSourceWizardPackage()
            : base()
        { }
        #endregion
    }
}
