/*
 * Kinds of dimension data, from text and numbers to date-time variants, images and binary.
 */
using System;
using LanveRel.InformationSourceManager.Abacus.Model.Data;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    /// <summary>
    /// After DateTime (2), each value is a distinct power of two, up to 0x400.
    /// </summary>
    public enum DimensionType { Text, Numeric, DateTime, DateTime_Calendar = 4, DateTime_AggMonthOfYear = 8, DateTime_AggDayOfWeek = 0x10, DateTime_AggHourOfDay = 0x20, DateTime_AggWeekOfYear = 0x40, DateTime_Stamp = 0x80, DateTime_AggDayOfMonth = 0x400, Image = 0x100, Binary = 0x200 };
}
