using System.Collections.Generic;
using System.IO;
using Locale;
using UnityEngine;
using Xunit;

namespace GameClient.Tests
{
    public class LocaleReaderTests : EngineTest
    {
        [Fact]
        public void LocaleFileLoadedThroughResourcesGivesItsKeys()
        {
            File.WriteAllText(Path.Combine(resources, "Locale_en.txt"),
                "// 주석\r\ntr \"START_LOGIN\" = \"Log in\"\r\nnot a line\r\ntr \"FORMULA\" = \"a = b\"\ntr \"LAST\" = \"시작\"");

            // LocaleManager.Load: Resources.Load(localPathPrefix + language, typeof(TextAsset)) → new Reader(asset)
            var asset = Resources.Load("Locale_en", typeof(TextAsset)) as TextAsset;
            Dictionary<string, string> dict = new Reader(asset).ReadDictionary();

            Assert.Equal(3, dict.Count);
            Assert.Equal("Log in", dict["START_LOGIN"]);
            Assert.Equal("a = b", dict["FORMULA"]);
            Assert.Equal("시작", dict["LAST"]);
        }
    }
}
