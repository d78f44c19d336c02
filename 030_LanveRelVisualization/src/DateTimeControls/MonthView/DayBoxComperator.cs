/*
 * Orders DayBox items by the calendar day stored in their Tag, ignoring time of day, so boxes on
 * the same day compare equal.
 */
using System;
using System.Collections.Generic;

namespace LanveRel.Visualization.DateTimeControls.MonthView
{
    public class DayBoxComperator : IComparer<DayBox>
    {
        #region IComparer<DayBox> Members

        public int Compare(DayBox dbA, DayBox dbB)
        {
            // Both Tags must hold a boxed DateTime, or the cast throws.
            if (((DateTime)dbA.Tag).Date.Ticks == ((DateTime)dbB.Tag).Date.Ticks)
                return 0;
            else
            {
                if (((DateTime)dbA.Tag).Date.Ticks < ((DateTime)dbB.Tag).Date.Ticks)
                    return -1;
                return 1;
            }
        }

        #endregion
    }
}
