using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Odbc;
using Prism.Runtime.Common.Controls.Forms;
using Intuit.QuickBase.Core;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceWizard;
using LanveRel.InformationSourceWizard.Views.Database;
using Abacus;


namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
    /// <summary>
    /// Classe gérant les propriétés de synchronisation des données
    /// </summary>
    public partial class SynchronizationProperties : UserControl
    {
        #region constructeur

        /// <summary>
        /// Constructeur du contrôle graphique
        /// </summary>
        public SynchronizationProperties()
        {
            InitializeComponent();
            // Defaults to 5 minutes. The combo box is a DropDownList, so setting Text selects the
            // matching "Minutes" item rather than typing free text.
            txtBoxTime.Text = "5";
            cmbBoxTime.Text = "Minutes";
        }
        #endregion

        #region accesseurs
        /// <summary>
        /// gestion du fait que l'on actualise à intervalle régulier
        /// </summary>
        public bool RefreshEveryIsActivated
        {
            // Checking or unchecking the box raises CheckedChanged, which enables or disables the
            // number and unit fields together.
            get { return chkBoxRefreshEvery.Checked; }
            set { chkBoxRefreshEvery.Checked = value; }
        }

        /// <summary>
        /// Gestion du fait que l'on bloque un périmètre
        /// </summary>
        public bool DefaultScopeIsActivated
        {
            // Setting this only shows or hides the scope list. The list stays disabled, as set in
            // the designer.
            get { return chkBoxDefaultScope.Checked; }
            set { chkBoxDefaultScope.Checked = value; }
        }

        /// <summary>
        /// Nombre correspondant à l'intervalle de rafraichissement
        /// </summary>
        public int TimeToRefresh
        {
            get 
            {
                // An empty box reads as 0 instead of throwing.
                if (txtBoxTime.Text == string.Empty)
                {
                    return 0;
                }
                // Text that is not an integer, or that lies beyond the Int32 range, also reads as 0.
                // For example, "3000000000" reads as 0 even though it holds only digits.
                int result;
                if (!int.TryParse(txtBoxTime.Text, out result))
                {
                    return 0;
                }
                return result;
            }
            set 
            {
                // Any int is written back as is, including 0 and negative values. A negative value
                // brings a '-' sign that the key filter would not let the user type.
                txtBoxTime.Text = Convert.ToString(value);
            }
        }

        /// <summary>
        /// Unitée de l'intervalle de rafraichissement
        /// </summary>
        public string TimeToRefreshUnits
        {
            get { return cmbBoxTime.Text; }
            set 
            {
                // Units outside the list ("Seconds", "Minutes", "Hours", "Days", "Months") are
                // ignored, so the current unit is kept. The comparison is exact, so "minutes" is
                // rejected.
                if (!cmbBoxTime.Items.Contains(value))
                {
                    return;
                }
                cmbBoxTime.Text = value;
            }
        }
        #endregion

        #region événements
        /// <summary>
        /// Evenement déclenché au click sur la checkbox permettant d'activer/desactiver l'actualisation à intervalle régulier
        /// </summary>
        /// <param name="sender">object from which initialization is requested</param>
        /// <param name="e">événement initial</param>
        private void chkBoxRefreshEvery_CheckedChanged(object sender, EventArgs e)
        {
            // Number and unit are enabled together, so both are editable exactly while periodic
            // refresh is checked.
            txtBoxTime.Enabled = cmbBoxTime.Enabled = chkBoxRefreshEvery.Checked;
        }

        /// <summary>
        /// Evenement déclenché au click sur la checkbox permettant d'activer/desactiver le blocage d'un scope
        /// </summary>
        /// <param name="sender">object from which initialization is requested</param>
        /// <param name="e">événement initial</param>
        private void chkBoxDefaultScope_CheckedChanged(object sender, EventArgs e)
        {
            // Only visibility changes here. The list remains disabled whatever the state of the
            // box.
            lstBoxScope.Visible  = chkBoxDefaultScope.Checked;
        }

        /// <summary>
        /// Restriction de saisie aux chiffres sur la zone de texte de l'unitée de rafraichissement
        /// </summary>
        /// <param name="sender">object from which initialization is requested</param>
        /// <param name="e">événement initial</param>
        private void txtBoxTime_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits and backspace, char 8, pass through. Any other key is replaced by a control
            // character instead of being inserted. This filters typed keys only.
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != (char)8)
            {
                e.KeyChar = (char)7;
            }
        }
        #endregion
    }
}
