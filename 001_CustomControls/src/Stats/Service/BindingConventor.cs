using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace CustomControls.Stats.Service
{
    public class BindingConventor : IMultiValueConverter
    {
        #region IMultiValueConverter 成员

        /// <summary>
        /// values must hold three doubles and then a bool, in that order; anything else throws on
        /// the casts.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var value1 = (double)values[0];
            var value2 = (double)values[1];
            var value3 = (double)values[2];
            var value4 = (bool)values[3];
            var ActulValue = value3;
            if (value4)
            {
                // When the flag is set, value3 is scaled by value1 / value2, e.g. 3 / 4 * 200
                // gives "150.00". A zero value2 gives infinity or NaN rather than an exception.
                ActulValue = value1 / value2 * value3;
            }
            return ActulValue.ToString("0.00");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion  
    }

}  
