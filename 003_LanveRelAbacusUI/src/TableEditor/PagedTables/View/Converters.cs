/*
 * Maps a ConverterTypes value to a new IValueConverter instance, so that each call returns its own
 * converter and none is shared.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using LanveRel.Abacus.UI.TableEditor.PagedTables.ViewModel;


namespace LanveRel.Abacus.UI.TableEditor.PagedTables.View
{
    public class Converters
    {
        #region Types

        public enum ConverterTypes
        {
          String2Int,
          String2Double,
          editCustomColumnBoolToVisibility
        }

        #endregion

        #region Methods

        public static IValueConverter GetConverter(ConverterTypes type)
        {
            switch(type)
            {
                case (ConverterTypes.String2Int):
                    return new String2IntConverter();
                case (ConverterTypes.String2Double):
                    return new String2DoubleConverter();
            }
            
            // Any type without a case, including editCustomColumnBoolToVisibility, falls through
            // to a String2IntConverter.
            return new String2IntConverter();
        }

        #endregion

    }
}
