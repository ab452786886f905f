/*
 * Parses text into a decimal, returning zero for null or unparsable input.
 */
using System;

namespace ViewJPK
{
    public static class Global
    {
        public static decimal StringToDecimal(string text)
        {
            decimal retVal;
            if (!Decimal.TryParse(text, out retVal))
                retVal = 0;
            return retVal;
        }
    
    }
}
