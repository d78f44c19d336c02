/*
 * Keeps a pair of strings that open and close a name in a table query in step with an enum choice.
 * Setting Delimiter looks both strings up by index in two parallel lists. Setting either string,
 * or both through ApplyDelimiters, works the other way and recomputes the enum from the pair. A
 * pair that matches no known entry becomes Custom. The enum's declaration order matches the index
 * constants, so a computed index can be cast straight back to the enum.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace LanveRel.InformationSourceWizard.Views.ODBC
{
    public class TableQueryDelimiter : ICloneable
    {
        public enum AvailableDelimiter
        {
            None,
            SquareBrackets,
            AngleBrackets,
            CurlyBrackets,
            Parentheses,
            SingleQuatation,
            DoubleQuatation,
            Custom
        }

        public const AvailableDelimiter
            DEFAULT_DELIMITER = AvailableDelimiter.SquareBrackets;

        public const string
            DEFAULT_STARTING_DELIMITER = "[",
            DEFUALT_ENDING_DELIMITER = "]";

        /// <summary>
        /// Positions in the two delimiter lists. Each equals the underlying value of the enum
        /// member of the same name, which RevaluateDelimiter relies on when it casts an index.
        /// </summary>
        private const int
            DELIMITER_INDEX_NONE = 0,
            DELIMITER_INDEX_SQUARE_BRACKETS = 1,
            DELIMITER_INDEX_ANGLE_BRACKETS = 2,
            DELIMITER_INDEX_CURLY_BRACKETS = 3,
            DELIMITER_INDEX_PARENTHESES = 4,
            DELIMITER_INDEX_SINGLE_QUATATION = 5,
            DELIMITER_INDEX_DOUBLE_QUATATION = 6,
            DELIMITER_INDEX_CUSTOM = 7;

        public const string
            DELIMITER_DISPLAY_NONE = "None",
            DELIMITER_DISPLAY_SQUARE_BRACKETS = "Square Brackets   [  ]",
            DELIMITER_DISPLAY_ANGLE_BRACKETS = "Angle Brackets   <  >",
            DELIMITER_DISPLAY_CURLY_BRACKETS = "Curly Brackets   {  }",
            DELIMITER_DISPLAY_PARENTHESES = "Parentheses   (  )",
            DELIMITER_DISPLAY_SINGLE_QUATATION = "Single Quatation '  '",
            DELIMITER_DISPLAY_DOUBLE_QUATATION = "Double Quatation \"  \"",
            DELIMITER_DISPLAY_CUSTOM = "Custom...";

        private AvailableDelimiter
            _delimiter;
        private string
            _startingDelimiter,
            _endingDelimiter;
        /// <summary>
        /// The two lists are parallel: a starting entry pairs with the ending entry at the same
        /// index. Index 0 holds a single space for None.
        /// </summary>
        private List<string>
            _startingDelimiters = new List<string>
            {
                " ",
                "[",
                "<",
                "{",
                "(",
                "'",
                "\""
            },
            _endingDelimiters = new List<string>
            {
                " ",
                "]",
                ">",
                "}",
                ")",
                "'",
                "\""
            };

        public TableQueryDelimiter(AvailableDelimiter delimiter)
        {
            Delimiter = delimiter;
        }

        public TableQueryDelimiter(string startingDelimiter, string endingDelimiter)
        {
            StartingDelimiter = startingDelimiter;
            EndingDelimiter = endingDelimiter;
        }

        public AvailableDelimiter Delimiter
        {
            get
            {
                return _delimiter;
            }

            set
            {
                // Assigning the current value does nothing, so the strings are not touched either.
                if (_delimiter == value)
                {
                    return;
                }

                _delimiter = value;

                int index = -1;
                switch (_delimiter)
                {
                    case AvailableDelimiter.AngleBrackets:
                        index = DELIMITER_INDEX_ANGLE_BRACKETS;
                        break;
                    case AvailableDelimiter.CurlyBrackets:
                        index = DELIMITER_INDEX_CURLY_BRACKETS;
                        break;
                    case AvailableDelimiter.DoubleQuatation:
                        index = DELIMITER_INDEX_DOUBLE_QUATATION;
                        break;
                    case AvailableDelimiter.Parentheses:
                        index = DELIMITER_INDEX_PARENTHESES;
                        break;
                    case AvailableDelimiter.SingleQuatation:
                        index = DELIMITER_INDEX_SINGLE_QUATATION;
                        break;
                    case AvailableDelimiter.SquareBrackets:
                        index = DELIMITER_INDEX_SQUARE_BRACKETS;
                        break;
                    case AvailableDelimiter.None:
                        index = DELIMITER_INDEX_NONE;
                        break;
                    case AvailableDelimiter.Custom:
                        index = -1;
                        break;
                    default:
                        index = -1;
                        break;
                }

                // Custom, and any value outside the enum, keep index -1, so the strings already
                // set stay as they are.
                if (index > -1)
                {
                    _startingDelimiter = _startingDelimiters[index];
                    _endingDelimiter = _endingDelimiters[index];
                }
            }
        }

        public string StartingDelimiter
        {
            get
            {
                return _startingDelimiter;
            }

            set
            {
                if (_startingDelimiter == value)
                {
                    return;
                }

                _startingDelimiter = value;
                // With the ending string still unset, a lone "[" is seen as Custom. Once "]"
                // follows, the pair resolves to SquareBrackets.
                RevaluateDelimiter();
            }
        }

        public string EndingDelimiter
        {
            get
            {
                return _endingDelimiter;
            }

            set
            {
                if (_endingDelimiter == value)
                {
                    return;
                }

                _endingDelimiter = value;
                RevaluateDelimiter();
            }
        }

        private void RevaluateDelimiter()
        {
            // The cast is sound only because the index constants line up with the enum's values.
            _delimiter = (AvailableDelimiter)RevaluateDelimiterIndex();
        }

        private int RevaluateDelimiterIndex()
        {
            // A mismatched pair such as "{" with "]" (indexes 3 and 1) becomes Custom.
            if (!IsAvailbleDelimiter(_startingDelimiter, _endingDelimiter))
            {
                return DELIMITER_INDEX_CUSTOM;
            }

            // Both strings being null, empty or whitespace maps to None, whatever the exact blank
            // text is.
            if (IsNullOrWhite(_startingDelimiter) && IsNullOrWhite(_endingDelimiter))
            {
                return DELIMITER_INDEX_NONE;
            }

            // The earlier check guarantees that the starting string has the same index as the
            // ending one, so looking up the starting string alone is enough.
            return _startingDelimiters.IndexOf(_startingDelimiter);
        }

        /// <summary>
        /// Sets both strings before recomputing once, so no half-set pair is ever briefly
        /// classified as Custom.
        /// </summary>
        public void ApplyDelimiters(string starting, string ending)
        {
            _startingDelimiter = starting;
            _endingDelimiter = ending;

            RevaluateDelimiter();
        }

        private bool IsNullOrWhite(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            // Text made only of whitespace trims to empty, so it counts as blank.
            return string.IsNullOrEmpty(text.Trim());
        }

        private bool IsAvailbleDelimiter(string startingDelimiter, string endingDelimiter)
        {
            if (IsNullOrWhite(startingDelimiter) && IsNullOrWhite(endingDelimiter))
            {
                return true;
            }

            // The two misses use different sentinels, -1 and -2, so two unknown strings never
            // compare as equal indexes.
            int indexStarting = _startingDelimiters.Contains(startingDelimiter) ? _startingDelimiters.IndexOf(startingDelimiter) : -1;
            int indexEnding = _endingDelimiters.Contains(endingDelimiter) ? _endingDelimiters.IndexOf(endingDelimiter) : -2;

            return (indexStarting == indexEnding);
        }

        public object Clone()
        {
            // Copies by the two strings. The constructor recomputes the enum from them, which also
            // carries over a Custom pair.
            return new TableQueryDelimiter(StartingDelimiter, EndingDelimiter);
        }
    }
}
