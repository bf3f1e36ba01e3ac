/*
 * Checks that text written by to_st parses back to the same boolean through to_bool.
 */
using WpfApp5;
using Xunit;

public class bool_to_text_tests
{
    [Fact]
    public void to_bool_reads_back_what_to_st_writes()
    {
        Assert.True(bool_to_text.to_bool(bool_to_text.to_st(true)));
        Assert.False(bool_to_text.to_bool(bool_to_text.to_st(false)));
    }
}
