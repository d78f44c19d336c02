/*
 * Reads a year, and optionally a month and a day, out of text made of bracketed parts separated by
 * dots. Extract splits the text on '.', strips square brackets from each part with RemoveBrackets,
 * and hands the parts in order to the year, month and day parsers. It moves on to the next field
 * only once the previous one holds a value other than -1. Results come back through ref
 * parameters, with -1 marking a field that was not found. The boolean result tells whether a year
 * was found.
 */
using System;
using System.Text;
using System.Globalization;

namespace Prism.Libraries.QuestionComposition.Data {
    internal sealed class DateTimeExtractor {
        #region Static helper methods
        /// <summary>
        /// RemoveBrackets
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private static string RemoveBrackets(string s) {
            // Copies every character except '[' and ']', so "[2004]" becomes "2004"; brackets in
            // the middle of the text are dropped as well.
            StringBuilder E = new StringBuilder();
            for (int i = 0; i < s.Length; i++) {
                if (s[i] != '[' && s[i] != ']') {
                    E.Append(s[i]);
                }
            }
            return E.ToString();
        }

        /// <summary>
        /// TryParse_DateTime
        /// </summary>
        /// <param name="s"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        private static bool TryParse_DateTime(string s, ref int year, ref int month, ref int day) {
            try {
                DateTime X = DateTime.Parse(s);

                year = X.Year;
                month = X.Month;
                day = X.Day;

                return true;
            }
            catch {
                year = -1;
                month = -1;
                day = -1;

                return false;
            }
        }

        /// <summary>
        /// TryParse_Year
        /// </summary>
        /// <param name="s"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        private static bool TryParse_Year(string s, ref int year) {
            // Parses with NumberStyles.Integer and the current culture, so a sign and surrounding
            // white space are accepted but a decimal point is not. The year argument is written
            // only when the method returns true, so a rejected part leaves the caller's value
            // untouched.
            bool parsed = false;
            double d;

            if (double.TryParse(s, NumberStyles.Integer, null, out d)) {
                int i = (int)d;

				// Zero and negative values are rejected before the century rules below are
				// applied.
				if ( i > 0 ) {
					parsed = true;

	                // Values below 50 add 2000 and 50 to 99 add 1900, so 4 gives 2004 and 75 gives 1975.
	                // Values from 100 to 1000, and 9999 or more, are rejected.
	                if (i < 50) {
	                    year = 2000 + i;
	                }
	                else {
						if (i < 100) {
		                    year = 1900 + i;
		        		 } 
						else  if ( i > 1000 && i < 9999 ) {
							year = i;
						}
						else {
							parsed = false;							
						}

					}
				}
				else {
					parsed = false;
				}
            } 
			else {
				parsed = false;
			}

            return parsed;
        }

        /// <summary>
        /// TryParse_Month
        /// </summary>
        /// <param name="s"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        private static bool TryParse_Month(string s, ref int month) {
            // First lets DateTime.Parse read the whole part with the current culture and keeps
            // only its month. The numeric and name rules below are used only when that call
            // throws.
            try {
                 DateTime X = DateTime.Parse(  s );
                month = X.Month;

                return true;
            }
            catch {

                // In this fallback, one or two characters are read as a month number from 1 to 12,
                // so "7" gives 7 and "13" fails.
                if (s.Length > 0 && s.Length < 3) {
                    double d;
                    if (double.TryParse(s, NumberStyles.Integer, null, out d)) {
                        int i = (int)d;

                        if (i > 0 && i < 13) {
                            month = i;

                            return true;
                        }
                        else {
                            return false;
                        }
                    }
                    else {
                        return false;
                    }
                }
                else if (s.Length > 0) {
                    // Longer text is matched on its first three characters after lowercasing and
                    // trimming. In this path "Sept" or "September" gives 9, and any other prefix
                    // fails.
                    s = s.ToLower().Trim().Substring(0, 3);

                    if (s == "jan") {
                        month = 1;
                        return true;
                    }
                    else if (s == "feb") {
                        month = 2;
                        return true;
                    }
                    else if (s == "mar") {
                        month = 3;
                        return true;
                    }
                    else if (s == "apr") {
                        month = 4;
                        return true;
                    }
                    else if (s == "may") {
                        month = 5;
                        return true;
                    }
                    else if (s == "jun") {
                        month = 6;
                        return true;
                    }
                    else if (s == "jul") {
                        month = 7;
                        return true;
                    }
                    else if (s == "aug") {
                        month = 8;
                        return true;
                    }
                    else if (s == "sep") {
                        month = 9;
                        return true;
                    }
                    else if (s == "oct") {
                        month = 10;
                        return true;
                    }
                    else if (s == "nov") {
                        month = 11;
                        return true;
                    }
                    else if (s == "dec") {
                        month = 12;
                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
        }


        /// <summary>
        /// TryParse_Day
        /// </summary>
        /// <param name="s"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        private static bool TryParse_Day(string s, ref int day) {
            // Accepts only one or two characters holding a number from 1 to 31. The value is not
            // checked against the month, so "31" is taken even when the month is 2.
            if (s.Length > 0 && s.Length < 3) {
                double d;
                if (double.TryParse(s, NumberStyles.Integer, null, out d)) {
                    int i = (int)d;
                    if (i > 0 && i < 32) {
                        day = i;

                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    return false;
                }
            }
            else {
                return false;
            }
        }
        #endregion


        /// <summary>
        /// Extract
        /// </summary>
        /// <param name="s"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="day"></param>
        /// <returns></returns>
        public static bool Extract(string s, ref int year, ref int month, ref int day) {
            if(s == null) {
                throw new ArgumentNullException("s");
            }

            // Splitting on '.' lets each bracketed part be parsed alone; a string without dots
            // yields one part, which is read only as a year.
            string[] vals = s.Split('.');

            int _y = -1;
            int _m = -1;
            int _d = -1;

            for (int i = 0; i < vals.Length; i++) {
                s = RemoveBrackets(vals[i]);

                // A part that fails as a year leaves _y at -1, so the next part is tried as a year
                // again: "[abc].[2004]" gives year 2004 with month and day -1. A failed month is
                // retried the same way. Once both are set, every remaining part is tried as a day,
                // and a later success overwrites an earlier one.
                if (_y == -1) {
                    TryParse_Year(s, ref _y);
                }
                else if(_m == -1) {
                    TryParse_Month(s, ref _m);
                }
                else {
                    TryParse_Day(s, ref _d);
                }
            }

            // All three accepted combinations need a year, and none allows a day without a month.
            // So "[75]" alone returns true with year 1975 and month and day -1. Without a year the
            // ref arguments are left as they were and false is returned.
            if ((_y != -1 && _m == -1 && _d == -1) || (_y != -1 && _m != -1 && _d == -1) || (_y != -1 && _m != -1 && _d != -1)) {
                year = _y;
                month = _m;
                day = _d;

                return true;
            }
            else {
                return false;
            }
        }
    }
}
