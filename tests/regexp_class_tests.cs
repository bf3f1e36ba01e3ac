using System.Collections.Generic;
using WpfApp5;
using Xunit;

// The regexp_class calls go through static helpers: under Mono, a test method whose own body
// names a method with a MainWindow parameter fails to load PresentationFramework.
public class regexp_class_tests
{
    const string cue_number = @"^([0-9]+)(\s|\r|\n|$)";

    static string mline(string text, string reg)
    {
        return regexp_class.reg_chu_mline(text, reg, null);
    }

    static List<string> dup_array(string text, string reg)
    {
        return regexp_class.reg_chu_dup_Array(text, reg, null);
    }

    [Fact]
    public void reg_chu_mline_takes_the_cue_number()
    {
        Assert.Equal("12", mline("12\r", cue_number));
        Assert.Equal("", mline("00:00:01,000 --> 00:00:02,000\r", cue_number));
    }

    [Fact]
    public void reg_chu_dup_Array_keeps_the_first_of_each_value_and_compares_exactly()
    {
        Assert.Equal(new List<string> { "b", "a", "Abc", "abc" },
            dup_array("[b] [a] [b] [Abc] [abc] [a]", @"\[([a-z]+)\]"));
    }
}
