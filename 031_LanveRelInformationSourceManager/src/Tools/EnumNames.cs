using System;
using System.Reflection;

namespace LanveRel.InformationSourceManager.Tools
{
    /// <summary>
    /// The first declared name of an enum value. Enums that carry other names for the same value
    /// (e.g. LevelTypes.Month beside Time_Months) may print any of them with ToString, so names
    /// used as captions or resource keys are taken from the declaration instead.
    /// </summary>
    internal static class EnumNames
    {
        public static string Of(Enum value)
        {
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.GetValue(null).Equals(value))
                    return field.Name;
            }
            return value.ToString();
        }
    }
}
