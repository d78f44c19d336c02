/*
 * Orders DataGridView rows by the numeric Color of the DimensionArgs in each row's Tag, then by
 * FieldName.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace LanveRel.InformationSourceWizard.Views.DatasourceProperties
{
    internal class RowsComparer : IComparer
    {
        public RowsComparer()
        {
        }

        public int Compare(Object o1, Object o2)
        {
            // If either object is not a row, the pair counts as equal.
            if ((!(o1 is DataGridViewRow)) || (!(o2 is DataGridViewRow)))
                return 0;

            DataGridViewRow r1 = o1 as DataGridViewRow;
            DataGridViewRow r2 = o2 as DataGridViewRow;

            // Each row's Tag must hold a DimensionArgs, since its members are read below.
            DimensionArgs da1 = r1.Tag as DimensionArgs;
            DimensionArgs da2 = r2.Tag as DimensionArgs;

            int c1 = (int)(da1.Color);
            int c2 = (int)(da2.Color);
            if (c1 < c2)
                return -1;
            if (c1 > c2)
                return 1;

            // With equal colors, the culture-sensitive name comparison decides; a null name sorts
            // first.
            return String.Compare(da1.FieldName, da2.FieldName);
        }

    }
}
