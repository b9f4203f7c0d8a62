/*
 * Checks Convertor's text forms of angles. Degrees go to degree-minute-second strings, those
 * fields go back to degrees, and degrees go to thousandths, where a full circle is 6000 divisions.
 */
using BRIRERA;
using Xunit;

namespace Spotter.Tests;

public class ConvertorTests
{
    /// <summary>
    /// 59.9999999° rounds to 60 seconds, which carries up to 60° 0' 0''. -179.99972° is 179° 59'
    /// 58.99'', shown as 59'' with one sign in front.
    /// </summary>
    [Theory]
    [InlineData(59.9999999, "60° 0' 0''")]
    [InlineData(-7.5, "-7° 30' 0''")]
    [InlineData(0, "0° 0' 0''")]
    [InlineData(-179.99972, "-179° 59' 59''")]
    public void DectoDeg_RoundsSecondsCarriesSixtyAndKeepsOneSign(double degrees, string expected)
    {
        Assert.Equal(expected, Convertor.DectoDeg(degrees));
    }

    [Fact]
    public void DectoDeg_SplitsIntoPlainIntegersAndNamesHemispheres()
    {
        string deg = "", min = "", sec = "";
        Convertor.DectoDeg(59.9999999, ref deg, ref min, ref sec);

        Assert.Equal(("60", "0", "0"), (deg, min, sec));
        Assert.Equal("55° 45' 0'' С.Ш. 37° 37' 0'' В.Д.", Convertor.DectoDeg(55.75, 37.6167));
        Assert.Equal("33° 30' 0'' Ю.Ш. 70° 15' 0'' З.Д.", Convertor.DectoDeg(-33.5, -70.25));
    }

    /// <summary>
    /// 55 + 45/60 + 36/3600 = 55.76. An empty, blank, null or non-numeric field, NaN included,
    /// gives -1000.
    /// </summary>
    [Theory]
    [InlineData("55", "45", "36", 55.76)]
    [InlineData("", "45", "0", -1000)]
    [InlineData("55", " ", "0", -1000)]
    [InlineData("55", "45", null, -1000)]
    [InlineData("55", "4x", "0", -1000)]
    [InlineData("NaN", "45", "0", -1000)]
    public void DegtoDec_AddsPartsOrGivesMinus1000ForEmptyOrNonNumericField(string deg, string min, string sec, double expected)
    {
        Assert.Equal(expected, Convertor.DegtoDec(deg, min, sec), 1e-9);
    }

    /// <summary>
    /// 0.5° is 8.33 divisions, shown as 0-08; -20° is -333.3, shown as -3-33.
    /// </summary>
    [Theory]
    [InlineData(72, "12-00")]
    [InlineData(0.5, "0-08")]
    [InlineData(1, "0-17")]
    [InlineData(0, "0-00")]
    [InlineData(360, "60-00")]
    [InlineData(-20, "-3-33")]
    public void ToThousand_RoundsToWholeDivisionsWithOneSign(double degrees, string expected)
    {
        Assert.Equal(expected, Convertor.ToThousand(degrees));
    }
}
