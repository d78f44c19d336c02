/*
 * Its constructors pass either an AvailableCloud or a CloudManager to the base class; the base
 * CloudManager property then uses whichever one was given.
 */
using Abacus;
using LanveRel.Abacus.UI.TableEditor.TableEditor.ViewModel;
using LanveRel.Abacus.UI.Browser.Data;

namespace LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel
{
    /// <summary>
    /// SelectedIndex creates editable pages here.
    /// </summary>
    public class vmPagedTablesEditable : vmPagedTablesBase<vmPagedTableBase>
    {                                                                               
        #region Construction

        /// <summary>
        /// Unlike the display variant, parentVM has no default here. The base class needs it to
        /// count rows and to report fetch errors.
        /// </summary>
        public vmPagedTablesEditable(AbacusEnvironment abacusEnvironment,
                                     AvailableCloud availableCloud,
                                     vmTableEditorBase parentVM) : base(abacusEnvironment, availableCloud, parentVM)
        {
        }

        /// <summary>
        /// Same as above, but with a directly supplied cloud manager.
        /// </summary>
        public vmPagedTablesEditable(AbacusEnvironment     abacusEnvironment,
                                     global::Abacus.CloudManager  cloudManager,
                                     vmTableEditorBase    parentVM) : base(abacusEnvironment, cloudManager, parentVM)
        {
        }

        #endregion
    }
}
