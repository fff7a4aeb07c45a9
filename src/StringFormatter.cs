/*
 * Formats whole numbers with a space between thousands, using a copy of the invariant number
 * format, so 1234567 becomes "1 234 567".
 */
using System.Globalization;

public static class StringFormatter
{
  static NumberFormatInfo numberFormatInfo = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();

  public static string ToThousands(this float value)
  {
    // The float is cast to int first, so 1234.9 shows as "1 234".
    return ToThousands((int)value);
  }

  public static string ToThousands(this int value)
  {
    numberFormatInfo.NumberGroupSeparator = " ";
    return value.ToString("#,0", numberFormatInfo);
  }
}
