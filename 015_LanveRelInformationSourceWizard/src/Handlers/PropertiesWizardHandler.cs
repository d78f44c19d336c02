/*
 * Opens the properties dialog that fits a connection's provider and turns its outcome into a
 * WizardHandler.result. PropertiesDialog shows nothing unless DataBase and MDD are set on the
 * shared MasterWizardData. It then picks a view by provider name: the CSV view, the spreadsheet
 * file view or the database view. Each Load method shows its view as a floating modal, owned by
 * parentForm when one is given, and hands it the same args object. Only DialogResult.OK counts as
 * success.
 */
using System.Windows.Forms;
using LanveRel.InformationSourceWizard.Views.CSV;
using LanveRel.InformationSourceWizard.Views.Excel;
using LanveRel.InformationSourceWizard.Views.Database;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSourceWizard.Handlers
{
    internal class PropertiesWizardHandler
    {
        /// <summary>
        /// Environment whose FrameManager shows every dialog opened here.
        /// </summary>
        private Environment _env;
        
        public PropertiesWizardHandler(Environment env)
        {
            _env = env;
			
        }

        public WizardHandler.result PropertiesDialog(MasterWizardData args, Form parentForm)
        {
            // These checks come before any provider test, so a missing DataBase or MDD fails
            // without opening a dialog.
            if (args.DataBase == null || args.MDD == null)
            {
                return WizardHandler.result.FAIL;
            }

            // Provider must not be null here since ToLower is called on it; both sides are
            // lowercased, so "Csv" and "CSV" match alike.
            if (args.Provider.ToLower() == "CSV".ToLower())
            {
                return LoadCSV(args, parentForm);
            }

            if (args.Provider.ToLower() == "Excel".ToLower() ||
                args.Provider.ToLower() == "Microsoft Excel 2007".ToLower() ||
                args.Provider.ToLower() == "Google Spreadsheets".ToLower())
            {
                return LoadSpreadSheet(args, parentForm);

            }

            // For example, "MYSQL" lowercases to "mysql" and opens the database view, while
            // "PostgreSQL", absent from every list, reaches the FAIL below.
            if (args.Provider.ToLower() == "Access2007".ToLower() ||
               args.Provider.ToLower() == "ZohoCRM".ToLower() ||
               args.Provider.ToLower() == "AmazonS3".ToLower() ||
               args.Provider.ToLower() == "AmazonCloudFront".ToLower() ||
               args.Provider.ToLower() == "MSOlap8".ToLower() ||
               args.Provider.ToLower() == "MSOlap9".ToLower() ||
               args.Provider.ToLower() == "MySql".ToLower() ||
               args.Provider.ToLower() == "Oracle".ToLower() ||
               args.Provider.ToLower() == "SQLite".ToLower() ||
               args.Provider.ToLower() == "sql".ToLower() ||
               args.Provider.ToLower() == "sql2005".ToLower())
            {
                return LoadServer(args, parentForm);

            }

            return WizardHandler.result.FAIL;
        }

        public WizardHandler.result LoadCSV(MasterWizardData args, Form parentForm)
        {

            PrismDialogResultArgs dres;
            // Without a parent form, the overload that takes no owner is used.
            if (parentForm == null)
            {
                dres = _env.FrameManager.ShowFloatingModal(typeof(CSVView), args);
            }
            else
            {
                dres = _env.FrameManager.ShowFloatingModal(typeof(CSVView),parentForm, args);
            }

            // Cancel or any other non-OK close counts as failure.
            if (dres.DialogResult != DialogResult.OK)
            {
                return WizardHandler.result.FAIL;
            }

            return WizardHandler.result.SUCCESS;
        }

        /// <summary>
        /// Public like LoadCSV, so a caller can reach it without the DataBase and MDD checks in
        /// PropertiesDialog.
        /// </summary>
        public WizardHandler.result LoadSpreadSheet(MasterWizardData args, Form parentForm)
        {
            PrismDialogResultArgs dres;
            if (parentForm == null)
            {
                dres = _env.FrameManager.ShowFloatingModal(typeof(SpreadSheetFileView), args);
            }
            else
            {
                dres = _env.FrameManager.ShowFloatingModal(typeof(SpreadSheetFileView),parentForm, args);
            }


            if (dres.DialogResult != DialogResult.OK)
            {
                return WizardHandler.result.FAIL;
            }

            return WizardHandler.result.SUCCESS;
        }

        public WizardHandler.result LoadServer(MasterWizardData args, Form parentForm)
        {
            PrismDialogResultArgs dw;
            if (parentForm == null)
            {
                dw = _env.FrameManager.ShowFloatingModal(typeof(DatabaseView), args);
            }
            else
            {
                dw = _env.FrameManager.ShowFloatingModal(typeof(DatabaseView),parentForm, args);
            }

            if (dw.DialogResult != DialogResult.OK)
            {
                return WizardHandler.result.FAIL;
            }

            return WizardHandler.result.SUCCESS;
        }


    }
}
