using Xunit;

namespace Game.Tests
{
    public class DataTests
    {
        [Fact]
        public void ParseCsvSplitsTrimsAndPadsToTwentyFields()
        {
            var p = new ParseCsv(" a, b ,c");
            Assert.Equal(new[] { "a", "b", "c" }, p.value[..3]);
            Assert.Null(p.value[3]);
            Assert.Equal(20, p.value.Length);
        }
    }
}
