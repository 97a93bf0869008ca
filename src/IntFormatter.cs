using System;
using System.Globalization;

/// <summary>
/// Number format for the counters: thousands separated by a space and no decimals, so 1200 reads "1 200".
/// </summary>
public static class IntFormatter
{
    private static NumberFormatInfo spaceSeparator;

    public static IFormatProvider SpaceSeparator()
    {
        if (spaceSeparator == null)
        {
            spaceSeparator = (NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone();
            spaceSeparator.NumberGroupSeparator = " ";
            spaceSeparator.NumberDecimalDigits = 0;
        }
        return spaceSeparator;
    }
}
