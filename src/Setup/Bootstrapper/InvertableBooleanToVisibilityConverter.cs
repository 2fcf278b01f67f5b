/*
 * WPF binding converter that turns a bool into Visible or Collapsed. The converter parameter
 * string, "Normal" or "Inverted", chooses the direction. Converting back always yields null.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Setup.Bootstrapper
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class InvertableBooleanToVisibilityConverter : IValueConverter
    {
        private enum Parameters
        {
            Normal, Inverted
        }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool boolValue = (bool)value;
            // The parameter must exactly match an enum member name. A null or any other string
            // makes Enum.Parse throw, and a non-bool value already fails the cast above.
            Parameters direction = (Parameters)Enum.Parse(typeof(Parameters), (string)parameter);

            if (direction == Parameters.Inverted)
                return !boolValue ? Visibility.Visible : Visibility.Collapsed;

            return boolValue ? Visibility.Visible : Visibility.Collapsed;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
