/*
 * Enables a control only while the state is ActivationInProgress and the binding parameter is
 * ActivationInProgressScreen; every other state or parameter gives false.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using ElbeTor.DalriTor.UI.States;

namespace ElbeTor.DalriTor.UI.Converters
{
    public class CurrentStateToIsEnabledConverter : IValueConverter
    {
        #region Public Members

        // The actual conversion
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or not an ActivationStates.
            ActivationStates currentState = (ActivationStates)value;
            // A null parameter matches no screen name, giving false.
            string screenName = parameter == null ? "" : parameter.ToString();

            switch (currentState)
            {
                case ActivationStates.ActivationInProgress:
                    if (screenName == "ActivationInProgressScreen")
                        return true;
                    break;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way.
            throw new NotSupportedException("Cannot convert back");
        }

        #endregion
    }
}
