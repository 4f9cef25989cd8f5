/*
 * Builds a localized phrase for a day count in the current UI language. The two-letter language
 * code selects a plural family, and that family's arithmetic on the count gives an integer key.
 * The method then scans the public static properties of PluralResource that carry IgnoreAttribute
 * and whose value equals the key. The inner-text match must also fit the days and hours flags, and
 * it is formatted with the count. That result is then inserted into the outer-text match. Nothing
 * is cached, so the culture is read again on every call.
 */
using System.Globalization;
using System.Linq;
using System.Xml.XPath;

using ElbeTor;

namespace ElbeTor.DalriTor.UI.Localization
{
	public class PluralRule
	{
		public PluralRule()
	    {							
	    }
	    
		/// <summary>
		/// Returns an empty string when no outer-text property matches the key, even if an
		/// inner-text property matched.
		/// </summary>
		public static string GetPluralStringForDays(int daysCount,  bool useDays = true, bool useHours = false)
		{
			var forms = PluralForms.CMPluralRuleUnknown;
			
			    // Languages not listed keep CMPluralRuleUnknown, so no case below matches and
			    // the key stays 0.
			    if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ar" 	|| 
			        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "cs" 	|| 
			        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "sk" 	|| 
			        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "pl" 	||
			        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "uk" 	||
			        CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru")
			    {
					forms = PluralForms.CMPluralRule7;
			    }
			    else if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de" 	|| 
			             CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "es") 
			    {
					forms = PluralForms.CMPluralRule2;
			    }
			    else if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ||
			             CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "el") 
			    {
					forms = PluralForms.CMPluralRule1;
			    }
			    else if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ||
			             CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ko" ||
			             CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh") 
			    {
					forms = PluralForms.CMPluralRule0;
			    }
			    else if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "lt") 
			    {
					forms = PluralForms.CMPluralRule9;
			    }
	    
			int day_or_days_key = 0;
			
			switch(forms) 
			{
				case PluralForms.CMPluralRule0:
					day_or_days_key = PluralResource.Local_Evaluation_day_or_days_1;
					break;
					
				case PluralForms.CMPluralRule1:
					// Rule 1 treats 0 and 1 alike: 0 → _2, 1 → _2, 2 → _3.
					day_or_days_key = daysCount <= 1 
					    ? PluralResource.Local_Evaluation_day_or_days_2
						: PluralResource.Local_Evaluation_day_or_days_3;
					break;
									
				case PluralForms.CMPluralRule2:
					// Only 1 gives _4; zero takes the plural _5.
					day_or_days_key = daysCount != 1 
					    ? PluralResource.Local_Evaluation_day_or_days_5
						: PluralResource.Local_Evaluation_day_or_days_4;
					break;
					
				case PluralForms.CMPluralRule7:
					// Rule 7 gives 1, 21 and 101 → _8, while 111 → _10. It gives 2–4 and 22–24 →
					// _9, and 12–14 → _10. The remaining values go to _10, including 0, 5–20 and
					// negatives, because C# remainders keep the sign (-1 % 10 is -1).
					day_or_days_key = (daysCount % 10 == 1 && daysCount % 100 != 11) 
					    ? PluralResource.Local_Evaluation_day_or_days_8
						: ((daysCount % 10 >= 2 && daysCount % 10 <= 4 && (daysCount % 100 < 10 || daysCount % 100 >= 20)) 
						   ? PluralResource.Local_Evaluation_day_or_days_9 
						   : PluralResource.Local_Evaluation_day_or_days_10);
					break;
				
				case PluralForms.CMPluralRule9:
					// Rule 9: 1, 21, 31 give _12 (11 does not). Values 2–9 and 22–29 give
					// _13; 0 and 10–20 give _11.
					day_or_days_key = (daysCount % 10 == 1 && daysCount % 100 != 11) 
						? PluralResource.Local_Evaluation_day_or_days_12
						: ((daysCount % 10 >= 2 && daysCount % 10 <= 9 && (daysCount % 100 < 11 || daysCount % 100 > 19)) 
						   ? PluralResource.Local_Evaluation_day_or_days_13 
						   : PluralResource.Local_Evaluation_day_or_days_11);
					break;
							
			} 
									
			string resultStr  = "";
			string resultStr2  = "";
			// Reflection runs on each call, so adding a static public property with
			// IgnoreAttribute makes it a candidate.
			var properties = typeof(PluralResource).GetProperties(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			foreach (var prop in properties)
			{
				var attrs = prop.GetCustomAttributes(typeof(IgnoreAttribute), true);
				var attrs2 = prop.GetCustomAttributes(typeof(LocalisationTypeAttribute), true);
				// Properties without IgnoreAttribute are skipped whatever their value.
				if (attrs.Any())
				{
					var idAttr = attrs[0] as IgnoreAttribute;
					var locTypeAttr = attrs2.Any() ? attrs2[0] as LocalisationTypeAttribute : null;
					if (idAttr != null)
					{
						// Inner-text entries must also match the days and hours flags.
						// Outer-text entries match on value alone.
						if (idAttr.InnerText &&
						   locTypeAttr != null &&
						   locTypeAttr.Days == useDays &&
						   locTypeAttr.Hours == useHours &&
						   prop.GetValue(null, null).ToString() == day_or_days_key.ToString())
						{
							// When several properties match, the last one enumerated overwrites
							// earlier ones. Reflection does not guarantee property order.
							resultStr = LocalizeMethods.GetLocalisedStrings(prop.Name, "", PluralResource.ResourceManager);
						}
						if (idAttr.OuterText &&
						   prop.GetValue(null, null).ToString() == day_or_days_key.ToString())
						{
							resultStr2 = LocalizeMethods.GetLocalisedStrings(prop.Name, "", PluralResource.ResourceManager);
						}
					}
				}
			}
			// The order matters. Suppose the inner text is "{0} days" and the count is 5: it
			// becomes "5 days", which then fills the outer text's {0}. Braces in either string
			// that are not valid placeholders make string.Format throw FormatException.
			resultStr = string.Format(resultStr, daysCount);
			resultStr2 = string.Format(resultStr2, resultStr);
	
			return resultStr2; 
		}
	}
}
