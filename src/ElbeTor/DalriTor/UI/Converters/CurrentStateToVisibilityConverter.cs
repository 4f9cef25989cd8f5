/*
 * Maps the current activation state to the visibility of one screen, named by the binding
 * parameter, so that several screens bound to the same state show only the matching one. Each
 * state shows the screen with the same name, and ActivationInProgress also keeps ActivationScreen
 * visible. Any other combination, including a null parameter or an unlisted state, collapses the
 * element.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using ElbeTor.DalriTor.UI.States;

using ElbeTor.DalriTor.UI.States;

namespace ElbeTor.DalriTor.UI.Converters
{
    /// <summary>
    /// Converts the states (from Current State) to visibility
    /// </summary>
    public class CurrentStateToVisibilityConverter : IValueConverter
    {
        #region Public Members
        
        // The actual conversion
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or of another type.
            ActivationStates currentState = (ActivationStates)value;
            // A null parameter becomes empty, matches no case and so yields Collapsed.
            string screenName = parameter == null ? "" : parameter.ToString();

            // The string comparisons are ordinal and case-sensitive, so the parameter must match
            // the screen name exactly.
            switch (currentState)
            {
                case ActivationStates.WelcomeScreen:
                    if (screenName == "WelcomeScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.TrialScreen:
                    if (screenName == "TrialScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.TrialProgressScreen:
                    if (screenName == "TrialProgressScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.ActivationScreen:
                    if (screenName == "ActivationScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.ActivationInProgress:
                    if ((screenName == "ActivationScreen") || (screenName == "ActivationInProgressScreen")) // we want to make the screen visible during the progress screen so the user can see the same screen with progress on top
                        return Visibility.Visible;
                    break;

                case ActivationStates.ErrorScreen:
                    if (screenName == "ErrorScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.SuccessScreen:
                    if (screenName == "SuccessScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.StartTrialScreen:
                    if (screenName == "StartTrialScreen")
                        return Visibility.Visible;
                    break;

                case ActivationStates.TrialExpiredScreen:
                    if (screenName == "TrialExpiredScreen")
                        return Visibility.Visible;
                    break;
            }

            // Collapsed rather than Hidden, so non-matching screens take no layout space; for
            // example, state TrialScreen with parameter WelcomeScreen breaks out of its case and
            // lands here.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings are supported, and writing back throws.
            throw new NotSupportedException("Cannot convert back");
        }

        #endregion
    }
}
