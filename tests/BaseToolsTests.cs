/*
 * Checks that BaseTools.GetIntConvert and GetFloatConvert return the given default, or zero
 * without one, for empty, non-numeric or out-of-int-range text.
 */
using Xunit;

public class BaseToolsTests
{
    [Theory]
    [InlineData("")]
    [InlineData("abc")]
    [InlineData("99999999999")]
    public void BadIntTextGivesTheDefault(string text)
    {
        Assert.Equal(2, BaseTools.GetIntConvert(text, 2));
        Assert.Equal(0, BaseTools.GetIntConvert(text));
    }

    [Fact]
    public void BadFloatTextGivesTheDefault()
    {
        Assert.Equal(1.5f, BaseTools.GetFloatConvert("1,5x", 1.5f));
        Assert.Equal(0f, BaseTools.GetFloatConvert(""));
    }
}
