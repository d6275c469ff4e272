using System.IO;
using Locale;
using Xunit;

namespace GameClient.Tests
{
    public class LocaleReaderTests : EngineTest
    {
        [Fact]
        public void LocaleFileLoadedThroughResourcesGivesItsKeys()
        {
            File.WriteAllText(Path.Combine(resources, "Locale_en.txt"),
                "// 주석\r\ntr \"START_LOGIN\" = \"Log in\"\r\nx \"SKIPPED\" = \"not a tr line\"\r\ntr \"FORMULA\" = \"a = b\"\ntr \"LAST\" = \"시작\"");

            // LocaleManager.Init → Load: Resources.Load(localPathPrefix + 기기 언어, typeof(TextAsset)) → new Reader(asset)
            LocaleManager locale = LocaleManager.Instance;

            Assert.Equal("Log in", locale.Get("START_LOGIN"));
            Assert.Equal("a = b", locale.Get("FORMULA"));
            Assert.Equal("시작", locale.Get("LAST"));
            // tr 줄이 아닌 것은 읽지 않는다: 없는 키는 키 그대로
            Assert.Equal("SKIPPED", locale.Get("SKIPPED"));
        }
    }
}
