/*
 * A WPF validation rule that fails when a field is left empty.
 */
using System.Globalization;
using System.Windows.Controls;

namespace ElbeTor.AllaRo.UI.Common.ValidationRules
{
    public class FormFillValidationRule : ValidationRule
    {
        public FormFillValidationRule()
        {
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Any value whose string form has a non-blank character passes, such as 0 as "0"; null
            // and whitespace-only values fail.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                return new ValidationResult(false, Translation.FormValidation_FormFill);
            }
            return new ValidationResult(true, null);
        }
    }
}
