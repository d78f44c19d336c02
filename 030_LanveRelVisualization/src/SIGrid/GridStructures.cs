/*
 * Value records for grid settings: the state and caption of a check box, and a sort setup made of
 * a GridSortMode, an enable flag and an optional IComparer.
 */
using System;
using System.Collections;

namespace LanveRel.Visualization.SIGrid
{
    public struct CheckBoxStatus
    {
        #region Members
        public bool CheckEnable ;
        public bool Checked;
        public string Caption;
        #endregion

        #region Constructors
        public  CheckBoxStatus(bool p_CheckEnable, bool p_bChecked, String p_Caption)
        {
            this.CheckEnable=p_CheckEnable;
            this.Checked = p_bChecked;
            this.Caption=p_Caption;
        }
        #endregion
    }

    public struct SortStatus
    {
        #region Members
        public GridSortMode Mode;
        public bool EnableSort;
        public IComparer Comparer;
        #endregion

        #region Constructors
        public SortStatus(GridSortMode p_Mode, bool p_EnableSort)
        {
            Mode = p_Mode;
            EnableSort = p_EnableSort;
            Comparer = null;
        }

        /// <summary>
        /// Chains to the two-argument constructor, which sets Comparer to null, then replaces it
        /// with the supplied comparer.
        /// </summary>
        public SortStatus(GridSortMode p_Mode, bool p_EnableSort, IComparer p_Comparer) 
            : this(p_Mode, p_EnableSort)
        {
            Comparer = p_Comparer;
        }
        #endregion
    }
}
