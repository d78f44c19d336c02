/*
 * Turns a sequence of raw values into members of a dimension, picking the conversion by the
 * dimension's kind. Time dimensions get date-time members, numeric dimensions get regular members
 * captioned by a double written in Prism's default culture, and any other dimension gets regular
 * members captioned by the value's ToString. Null objects, and text that fails to parse as a date
 * or a number, become the dimension's null member through GetNullMember. Each input value yields
 * exactly one member in input order, unless a time or numeric dimension meets an unsupported type
 * and throws.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Data
{
    using System;
    using System.Dynamic;
    using System.Globalization;
    using System.Linq;
    using LanveRel.InformationSourceManager.Dimensions;
    using Prism.Libraries.QuestionComposition.Data.Time;
    using Prism.Runtime.Common;

    public static class TEXT2UAL
    {
        #region constants

        /// <summary>
        /// The null member caption.
        /// </summary>
        public const string NullMemberCaption = @"N\A";

        /// <summary>
        /// The null member guid 
        /// </summary>
        public const string NullMemberGuid = "A56A9FC261A143a48F6019F602ABF409";

        /// <summary>
        /// The null datetime member guid
        /// </summary>
        public const string NullDateTimeMemberGuid = "B05AF705BB8D449bB44528D7B791A699";
        #endregion

        /// <summary>
        /// Creates if possible a comma-separated list of members from a series of strings.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="values">The text values.</param>
        /// <param name="formatProvider">An instance of a class that implements the IFormatProvider interface and that provides culture-specific formatting information.</param>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static IEnumerable<IMember> CreateMembers(this IDimension d, IEnumerable<object> values, IFormatProvider formatProvider, string format)
        {
            // A null sequence returns null rather than an empty list, while an empty sequence
            // returns an empty list.
            if (values == null)
            {
                return null;
            }

            // Counting the values first sizes the list to the exact result length, because every
            // loop pass adds one member or throws.
            var _members = new List<IMember>(values.Count());

            // The time check comes before the numeric check, so a dimension that passes both is
            // handled as a time dimension.
            if (DimensionSettings.IsTimeDimension(d))
            {
                var _td = (ITimeDimension)d;

                foreach (var value in values)
                {
                    object _val;
                    // A dobject that carries a DateTime under "data" is unwrapped; any other
                    // value, including a dobject without such a DateTime, is tested as it stands.
                    if ((!(value is dobject)) || (!((_val = dobject.Get(value, "data")) is DateTime)))
                    {
                        _val = value;
                    }

                    if (_val is DateTime)
                    {
                        _members.Add(Member.CreateDateTimeMember(d.ParentDataSource, _td, (DateTime)_val));
                    }
                    else if (_val is long)
                    {
                        // A long is taken as a tick count for the DateTime constructor, so 0 gives
                        // DateTime.MinValue.
                        _members.Add(Member.CreateDateTimeMember(d.ParentDataSource, _td, new DateTime((long)_val)));
                    }
                    else if (_val is String)
                    {
                        DateTime _d = default(DateTime);
                        // The text is parsed with the caller's formatProvider and format; on
                        // failure the value becomes the null member instead of throwing.
                        if (DateTimeConverter.TryFromText((string)_val, formatProvider, format, out _d))
                        {
                            _members.Add(Member.CreateDateTimeMember(d.ParentDataSource, _td, _d));
                        }
                        else
                        {
                            _members.Add(GetNullMember(d));
                        }
                    }
                    else if (dobject.IsNullObject(_val))
                    {
                        _members.Add(GetNullMember(d));
                    }
                    else
                    {
                        // A time dimension that gets a type other than DateTime, long, string or a
                        // null object throws.
                        throw new System.NotImplementedException("unsupported date-time value");
                    }
                }
            }
            else if (DimensionSettings.IsNumericDimension(d))
            {
                foreach (var value in values)
                {
                    if (dobject.IsNullObject(value))
                    {
                        _members.Add(GetNullMember(d));
                    }
                    else if (value.GetType().IsNumeric())
                    {
                        // Each numeric type goes through double, so int 5 and decimal 5.0 both
                        // produce the caption "5" in the default culture.
                        _members.Add(Member.CreateRegularMember(d.ParentDataSource, d, Convert.ToDouble(value).ToString(Culture.PrismDefaultCulture)));
                    }
                    else if (value is string)
                    {
                        double v;
                        // The string is parsed with the caller's culture but written back in the
                        // default culture, so with a comma-decimal provider "1,5" becomes 1.5 and
                        // is then formatted in Prism's default culture.
                        if (double.TryParse((string)value, NumberStyles.Any, formatProvider, out v))
                        {
                            _members.Add(Member.CreateRegularMember(d.ParentDataSource, d, v.ToString(Culture.PrismDefaultCulture)));
                        }
                        else
                        {
                            _members.Add(GetNullMember(d));
                        }
                    }
                    else
                    {
                        // A numeric dimension that gets a non-numeric, non-string value throws.
                        throw new System.NotImplementedException("unsupported numeric value");
                    }
                }
            }
            else
            {
                // Other dimensions accept any non-null value and use its ToString as the caption.
                foreach (var value in values)
                    if (dobject.IsNullObject(value))
                        _members.Add(GetNullMember(d));
                    else
                        _members.Add(Member.CreateRegularMember(d.ParentDataSource, d, value.ToString()));
            }

            return _members;
        }


        /// <summary>
        /// Gets the null member.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        public static IMember GetNullMember(this IDimension d)
        {
            // Each call creates the null member through Member.CreateNullMember for the given
            // dimension.
            return Member.CreateNullMember(d);
        }
    }
}
