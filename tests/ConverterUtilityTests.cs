/*
 * Checks the money formatting and stake rounding helpers against fixed values.
 */
using com.dalneVex.valvaNix.client.utility;
using Xunit;

public class ConverterUtilityTests
{
	/// <summary>
	/// One value, three formats: 12345 gives $123.45 as centi-credit, $12.35K short, and $12,345 in
	/// full.
	/// </summary>
	[Theory]
	[InlineData(0f, "$0", "$0", "$0")]
	[InlineData(12345f, "$123.45", "$12.35K", "$12,345")]
	[InlineData(2500000f, "$25,000", "$2.5M", "$2,500,000")]
	[InlineData(1250f, "$12.5", "$1.25K", "$1,250")]
	public void moneyStrings(float v, string centiCredit, string chipShort, string full)
	{
		Assert.Equal(centiCredit, ConverterUtility.centiCreditToCreditString(v));
		Assert.Equal(chipShort, ConverterUtility.getChipShortString(v));
		Assert.Equal(full, ConverterUtility.getFullChipString(v));
	}

	/// <summary>
	/// Stakes keep their two leading digits and zero the rest, so 987654 becomes 980000. The cash
	/// case at 123456789 expects the value unchanged, while club cuts it to 120000000.
	/// </summary>
	[Theory]
	[InlineData("cash", 99, 99)]
	[InlineData("cash", 199, 190)]
	[InlineData("club", 4567, 4500)]
	[InlineData("cash", 987654, 980000)]
	[InlineData("cash", 123456789, 123456789)]
	[InlineData("club", 123456789, 120000000)]
	public void slideStakesKeepTheirTwoLeadingDigits(string group, int stake, int expected)
	{
		Assert.Equal(expected, ConverterUtility.getSlideStakeIntValue(group, stake));
	}
}
