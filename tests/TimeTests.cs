/*
 * Checks the Time type, whose Value counts ten-thousandths of a second. It covers parsing text in
 * several shapes, formatting at each Precision, round trips between the two, arithmetic with
 * DateTime and TimeSpan, and random spreads. ParseTimeOfDay and ParseRuntime must agree on every
 * input, and formatting cuts extra digits rather than rounding them.
 */
using evdaro.Competition;
using Xunit;

public class TimeTests
{
    [Theory]
    [InlineData("12:34:56.1234", 452961234)]
    [InlineData(" 1:02:03,5 ", 37235000)]
    [InlineData("2:03.45", 1234500)]
    [InlineData("7", 70000)]
    [InlineData("0.123456", 1234)]
    [InlineData("-0:01.5", -15000)]
    public void ParsesEachAcceptedForm(string text, int value)
    {
        Assert.Equal(value, Time.ParseTimeOfDay(text).Value);
        Assert.Equal(value, Time.ParseRuntime(text).Value);
    }

    [Theory]
    [InlineData("")]
    [InlineData(null)]
    [InlineData("abc")]
    [InlineData("12:xx:00")]
    [InlineData("1:2:3:4")]
    [InlineData("999999:00:00")]
    public void TextThatIsNoTimeGivesNull(string text)
    {
        Assert.Null(Time.ParseTimeOfDay(text));
        Assert.Null(Time.ParseRuntime(text));
    }

    [Theory]
    [InlineData(Precision.Seconds, "09:05:03", "9:05:03", "5:03")]
    [InlineData(Precision.Tenths, "09:05:03.9", "9:05:03.9", "5:03.9")]
    [InlineData(Precision.Hundredths, "09:05:03.98", "9:05:03.98", "5:03.98")]
    [InlineData(Precision.Thousandths, "09:05:03.987", "9:05:03.987", "5:03.987")]
    [InlineData(Precision.Tenthousandths, "09:05:03.9876", "9:05:03.9876", "5:03.9876")]
    public void FormatsAtEachPrecisionByCutting(Precision precision, string timeOfDay, string runtime, string shortRuntime)
    {
        // At Tenths, 9:05:03.9876 prints .9, not 04.0, which shows the cut. The time-of-day forms
        // pad the hour to two digits, and the runtime form does not pad it and drops it when it is
        // zero.
        var time = Time.ParseTimeOfDay("9:05:03.9876");

        Assert.Equal(timeOfDay, time.ToTimeOfDayString(precision));
        Assert.Equal(timeOfDay, time.ToAlgeString(precision));
        Assert.Equal(runtime, time.ToRuntimeString(precision));
        Assert.Equal(shortRuntime, Time.ParseRuntime("5:03.9876").ToRuntimeString(precision));
    }

    [Fact]
    public void FormatsTheColumnsTheLinesAndBoardsCarry()
    {
        // Time(1) at Tenthousandths prints 00:00:00.0001, which is 13 characters; the display form
        // is right-aligned to seven characters.
        Assert.Equal(13, new Time(1).ToAlgeString(Precision.Tenthousandths).Length);
        Assert.Equal("-0:01.50", new Time(-15000).ToRuntimeString(Precision.Hundredths));
        Assert.Equal("   0:05", Time.FromSeconds(5).ToAlgeDisplayString(Precision.Seconds));
        Assert.Equal(" 0:05.1", Time.FromSeconds(5.19m).ToAlgeDisplayString(Precision.Tenths));
        // A negative span: its sign text once, then minutes and seconds of the absolute value.
        Assert.StartsWith(StringResources.Get(10549) + "1:", TimeSpan.FromSeconds(-61.5).ToPreciseString(Precision.Tenths));
    }

    [Theory]
    [InlineData(Precision.Seconds)]
    [InlineData(Precision.Hundredths)]
    [InlineData(Precision.Tenthousandths)]
    public void ParsingWhatAFormatWroteGivesTheTimeCutToItsPrecision(Precision precision)
    {
        var time = new Time(452961234);
        // The formula takes the precision's number as its count of decimals, so for two it cuts
        // 452961234 / 100 * 100 to 452961200.
        var cut = 452961234 / (int)Math.Pow(10, 4 - (int)precision) * (int)Math.Pow(10, 4 - (int)precision);

        Assert.Equal(cut, Time.ParseTimeOfDay(time.ToTimeOfDayString(precision)).Value);
        Assert.Equal(cut, Time.ParseRuntime(time.ToRuntimeString(precision)).Value);
        Assert.Equal(cut, Time.ParseRuntime(time.ToAlgeDisplayString(precision)).Value);
        Assert.Equal(-cut, Time.ParseRuntime(new Time(-452961234).ToRuntimeString(precision)).Value);
    }

    [Fact]
    public void CalculatesWithTimesDateTimesAndTimeSpans()
    {
        // Converting a DateTime keeps only its time of day: 10:00:00.500 gives 10 hours of
        // 36000000 plus 5000, and 10:01:02 on the next day is 61.5 seconds, or 615000, later.
        Time start = new DateTime(2026, 5, 1, 10, 0, 0, 500);
        var later = Time.FromDateTime(new DateTime(2026, 5, 2, 10, 1, 2));

        Assert.Equal(10 * 36000000 + 5000, start.Value);
        Assert.Equal(615000, (later - start).Value);
        Assert.Equal(start.Value + later.Value, (start + later).Value);
        Assert.Equal(start.Value - 20000, (start - TimeSpan.FromSeconds(2)).Value);
        Assert.Equal(TimeSpan.FromSeconds(61.5), (later - start).ToTimeSpan());
        Assert.Equal(615000, Time.FromTimeSpan(TimeSpan.FromSeconds(61.5)).Value);
        Assert.True(start < later);
        Assert.True(later > start);
        Assert.NotSame(Time.Zero, Time.Zero);
    }

    [Fact]
    public void RandomTimeStaysWithinTheSpread()
    {
        for (var i = 0; i < 100; i++)
        {
            // Twenty acts as a percent spread here: 60 seconds give values from 48 to 72 seconds,
            // and this is checked over 100 draws.
            var value = Time.GetRandomTime(Time.FromSeconds(60), 20).Value;
            Assert.InRange(value, 480000, 720000);
        }
    }
}
