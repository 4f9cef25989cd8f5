/*
 * A WPF validation rule that accepts a value whose string form matches an e-mail pattern and
 * reports a translated message otherwise.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace ElbeTor.AllaRo.UI.Common.ValidationRules
{
    public class EmailValidationRule : ValidationRule
    {
        /// <summary>
        /// The pattern takes a local part of dot-separated atoms or a quoted string, then @, then
        /// either a bracketed dotted IPv4 form or a dotted domain whose last label has letters or
        /// non-ASCII characters but no digits. IgnoreCase lets [a-z] match capitals.
        /// </summary>
        private Regex regex = new Regex("^((([a-z]|\\d|[!#\\$%&'\\*\\+\\-\\/=\\?\\^_`{\\|}~]|[\\u00A0-\\uD7FF\\uF900-\\uFDCF\\uFDF0-\\uFFEF])+(\\.([a-z]|\\d|[!#\\$%&'\\*\\+\\-\\/=\\?\\^_`{\\|}~]|[\\u00A0-\\uD7FF\\uF900-\\uFDCF\\uFDF0-\\uFFEF])+)*)|(\".+\"))@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}])|(([a-z]|\\d|[\\u00A0-\\uD7FF\\uF900-\\uFDCF\\uFDF0-\\uFFEF])+(\\.([a-z]|\\d|[\\u00A0-\\uD7FF\\uF900-\\uFDCF\\uFDF0-\\uFFEF])+)*\\.([a-z]|[\\u00A0-\\uD7FF\\uF900-\\uFDCF\\uFDF0-\\uFFEF])+))$", RegexOptions.IgnoreCase);

        public EmailValidationRule ()
        {
        }

        public override ValidationResult Validate (object value, CultureInfo cultureInfo)
        {
            // A null value throws in ToString, and the catch turns that, like any other exception,
            // into the same failure.
            try
            {
                if (string.IsNullOrWhiteSpace(value.ToString()))
                {
                    return new ValidationResult(false, Translation.FormValidation_Email);
                }
                if (!regex.IsMatch(value.ToString()))
                {
                    return new ValidationResult(false, Translation.FormValidation_Email);
                }
                return new ValidationResult(true, null);
            }
            catch
            {
                return new ValidationResult(false, Translation.FormValidation_Email);
            }
        }
    }
}
