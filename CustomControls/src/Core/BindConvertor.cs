/*
 * Multi-binding converter that returns (values[0] / values[1]) * values[2], truncated to an int
 * and formatted as a string, e.g. 200, 400, 100 gives "50".
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CustomControls.Core
{
    /// <summary>
    /// BindConvertor.cs
    /// </summary>
    public class BindConvertor : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A zero in either of the first two slots is replaced by 1 in the caller's array, so
            // 0, 400, 100 gives 0.25, shown as "0".
            if ((double)values[0] == 0)
                values[0] = 1d;
            if ((double)values[1] == 0)
                values[1] = 1d;
            double dividend = (double)values[0];
            double divisor = (double)values[1];
            double factor = (double)values[2];
            return ((int)((dividend / divisor) * factor)).ToString();
        }
        public object[] ConvertBack(object value, Type[] targetTypes,
            object parameter, CultureInfo culture)
        {
            // One-way only, so nothing is converted back.
            return null;
        }
    }
}
