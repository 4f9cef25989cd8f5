/*
 * Enumerates plural rules; CMPluralRuleUnknown is -1 and the others take 0 to 4.
 */
namespace ElbeTor.DalriTor.UI.Localization
{
    public enum PluralForms
    {
        CMPluralRuleUnknown = -1,
        CMPluralRule0,
        CMPluralRule1,
        CMPluralRule2,
        /// <summary>
        /// The number in a name is not its value: CMPluralRule7 is 3 and CMPluralRule9 is 4.
        /// </summary>
        CMPluralRule7,
        CMPluralRule9
    }
}
