namespace ElbeTor.AllaRo.UI.Common.ValidationRules
{
    /// <summary>
    /// Messages the validation rules report.
    /// </summary>
    public static class Translation
    {
        public static string FormValidation_Email { get { return "Please enter a valid email address."; } }

        public static string FormValidation_FormFill { get { return "Please fill in this field."; } }
    }
}
