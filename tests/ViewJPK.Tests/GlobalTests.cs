/*
 * Checks that Global.StringToDecimal parses by the current culture and returns zero for null or
 * non-numeric text.
 */
using System.Globalization;
using ViewJPK;
using Xunit;

namespace ViewJPK.Tests
{
    public class GlobalTests
    {
        [Fact]
        public void StringToDecimal_CzytaWedlugKulturyIZwraca0DlaBlednegoTekstu()
        {
            CultureInfo poprzednia = CultureInfo.CurrentCulture;
            try
            {
                // Under pl-PL the comma is the decimal separator, so "1234,50" reads as 1234.50.
                CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
                Assert.Equal(1234.50m, Global.StringToDecimal("1234,50"));
                Assert.Equal(0m, Global.StringToDecimal(null));
                Assert.Equal(0m, Global.StringToDecimal("abc"));
            }
            finally
            {
                // Restores the prior culture for later tests.
                CultureInfo.CurrentCulture = poprzednia;
            }
        }
    }
}
