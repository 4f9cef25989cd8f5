using System.Resources;

namespace ElbeTor.DalriTor.UI.Localization
{
    /// <summary>
    /// The plural forms PluralRule picks by key. Each key has a form in days, one in the trial's raw
    /// time units (no LocalisationType flag) and an outer text that takes the formatted count; the
    /// texts are in PluralResource.resx under the property names. The forms of rule 0 have key 0,
    /// which is also the key of the languages PluralRule does not list.
    /// </summary>
    public static class PluralResource
    {
        static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
        {
            get { return resourceManager ?? (resourceManager = new ResourceManager(typeof(PluralResource))); }
        }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_1 { get { return 0; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_2 { get { return 2; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_3 { get { return 3; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_4 { get { return 4; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_5 { get { return 5; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_8 { get { return 8; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_9 { get { return 9; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_10 { get { return 10; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_11 { get { return 11; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_12 { get { return 12; } }
        [Ignore(InnerText = true), LocalisationType(Days = true)] public static int Local_Evaluation_day_or_days_13 { get { return 13; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_1 { get { return 0; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_2 { get { return 2; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_3 { get { return 3; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_4 { get { return 4; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_5 { get { return 5; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_8 { get { return 8; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_9 { get { return 9; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_10 { get { return 10; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_11 { get { return 11; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_12 { get { return 12; } }
        [Ignore(InnerText = true), LocalisationType] public static int Local_Evaluation_unit_or_units_13 { get { return 13; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_1 { get { return 0; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_2 { get { return 2; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_3 { get { return 3; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_4 { get { return 4; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_5 { get { return 5; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_8 { get { return 8; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_9 { get { return 9; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_10 { get { return 10; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_11 { get { return 11; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_12 { get { return 12; } }
        [Ignore(OuterText = true)] public static int Local_Evaluation_left_13 { get { return 13; } }
    }

    public static class LocalizeMethods
    {
        /// <summary>
        /// The text stored under name for the current UI culture, or defaultValue where there is none.
        /// </summary>
        public static string GetLocalisedStrings(string name, string defaultValue, ResourceManager resourceManager)
        {
            return resourceManager.GetString(name) ?? defaultValue;
        }
    }
}
