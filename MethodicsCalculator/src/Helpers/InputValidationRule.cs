/*
 * Checks a settings cell during WPF binding validation. Text that parses as a double, with any
 * number style under the binding's culture, passes; anything else fails with the localized
 * not-a-number message.
 */
using MethodicsCalculator.Properties;
using System.Globalization;
using System.Windows.Controls;

namespace MethodicsCalculator.Helpers
{
    /// <summary>
    /// The settings value must be a number
    /// </summary>
    public class InputValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double number;
            return double.TryParse(value as string, NumberStyles.Any, cultureInfo, out number)
                ? ValidationResult.ValidResult
                : new ValidationResult(false, Resources.NotNumberText);
        }
    }
}
