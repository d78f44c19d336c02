/*
 * Read-only page list: since it is not a vmPagedTablesEditable, the base SelectedIndex setter
 * builds vmPagedTableDisplay pages for it. It adds no behaviour; its constructors only forward
 * either an AvailableCloud or a CloudManager.
 */
using Abacus;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using LanveRel.Abacus.UI.Browser.Data;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    public class vmPagedTablesDisplay : vmPagedTablesBase<vmPagedTableBase>
    {                                                                               
        #region Construction

        /// <summary>
        /// parentVM may be omitted here. The base class uses it to count rows and to report fetch
        /// errors.
        /// </summary>
        public vmPagedTablesDisplay(AbacusEnvironment abacusEnvironment,
                                    AvailableCloud availableCloud,
                                    vmTableEditorBase parentVM = null) : base(abacusEnvironment, availableCloud, parentVM)
        {
        }

        /// <summary>
        /// The base CloudManager property uses this manager directly instead of reaching through an
        /// available cloud.
        /// </summary>
        public vmPagedTablesDisplay(AbacusEnvironment     abacusEnvironment,
                                    global::Abacus.CloudManager  cloudManager,
                                    vmTableEditorBase    parentVM) : base(abacusEnvironment, cloudManager, parentVM)
        {
        }

        #endregion
    }
}
