/*
 * Holds the outcome of looking for a number inside a given string: the numeric part, its prefix
 * and suffix, and whether it has a decimal point. The parts are filled through the setters, and
 * the class itself only rates the result. MatchLevel is the share of the given string that is
 * numeric, and IsNumeric requires at least three quarters.
 */
using System;
using System.Runtime.CompilerServices;



namespace Prism.Runtime.Base
{
  public class TryGetNumericValues
  {
    private string givenString;
    public string GivenString
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return givenString; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { givenString = value; }
    }

    private string numericString;
    public string NumericString
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return numericString; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { numericString = value; }
    }

    private string numericStringSuffix;
    public string NumericStringSuffix
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return numericStringSuffix; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { numericStringSuffix = value; }
    }


    private string numericPrefix;
    public string NumericPrefix
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return numericPrefix; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { numericPrefix = value; }
    }


    private bool hasDecimalPoint;
    public bool HasDecimalPoint
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return hasDecimalPoint; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { hasDecimalPoint = value; }
    }


    public double MatchLevel
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Until NumericString is set the level is 0, so IsNumeric is false.
        if (numericString == null || givenString == null)
        {
          return 0.0;
        }
        // For example, "123x" with numeric "123" gives 3/4 = 0.75 and counts as numeric, while
        // "12.5kg" with "12.5" gives 4/6 ≈ 0.67 and does not.
        return Convert.ToDouble(numericString.Length) / Convert.ToDouble(givenString.Length);
      }
    }

    public bool IsNumeric
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return this.MatchLevel >= 0.75; }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TryGetNumericValues(string givenString)
    {
      this.givenString = givenString;
      this.numericString = null;
      this.numericStringSuffix = null;
      this.hasDecimalPoint = false;
    }
  }
}
