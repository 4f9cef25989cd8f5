/*
 * A WPF value converter turns a SlotMode into a Visibility. A mode gives its own result only when
 * the converter parameter equals the string paired with that mode; every other case gets the
 * shared default. Conversion works one way only.
 */
namespace Holders
{
  using System;
  using System.Windows;
  using System.Windows.Data;

  internal class StatusToVisibilityConverter : IValueConverter
  {
    public StatusToVisibilityConverter()
    {
    }

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // The unboxing cast throws if value is null or not a SlotMode.
      SlotMode status = (SlotMode)value;
      // A null parameter is compared as an empty string instead of throwing.
      string mode = parameter != null ? parameter.ToString() : "";
      SlotMode current = status;
      switch (current)
      {
        case SlotMode.First:
          if (string.Equals(mode, StringPool.ReadString(22521)))
          {
            return (Visibility)ConstantPool.ReadInt32(8012);
          }
          break;
        case SlotMode.Second:
          if (string.Equals(mode, StringPool.ReadString(22532)))
          {
            return (Visibility)ConstantPool.ReadInt32(8016);
          }
          break;
        case SlotMode.Third:
          if (string.Equals(mode, StringPool.ReadString(22545)))
          {
            return (Visibility)ConstantPool.ReadInt32(8020);
          }
          break;
      }
      // Reached for modes without a case, or when the parameter does not match.
      return (Visibility)ConstantPool.ReadInt32(8024);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      // Always throws, so bindings must not write values back through this converter.
      throw Holder099.Invoke();
    }
  }
}
