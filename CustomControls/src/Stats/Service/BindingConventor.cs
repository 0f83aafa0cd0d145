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
            var currentLength = (double)values[0];
            var finalLength = (double)values[1];
            var itemValue = (double)values[2];
            var animateText = (bool)values[3];
            var shownValue = itemValue;
            if (animateText)
            {
                // When the flag is set, itemValue is scaled by currentLength / finalLength, e.g. 3 / 4 * 200
                // gives "150.00". A zero finalLength gives infinity or NaN rather than an exception.
                shownValue = currentLength / finalLength * itemValue;
            }
            return shownValue.ToString("0.00");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion  
    }

}  
