using System;
using System.Globalization;
using System.Windows.Data;

namespace MethodicHelpers
{
    /// <summary>
    /// Ct cell: 0 is an empty cell; a comma or a point separates the decimals
    /// </summary>
    public class StringToDoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unbox throws InvalidCastException unless the bound value is a boxed double.
            double number = (double)value;
            return number == 0 ? string.Empty : number.ToString(CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double number;
            // The TryParse result is ignored: empty or unparsable text gives 0, which Convert
            // shows as an empty cell. "1,5" gives 1.5.
            double.TryParse(((string)value).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            return number;
        }
    }
}
