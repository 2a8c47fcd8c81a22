/*
 * Covers the launch path: the language box on a first launch only, then the loading panel, then
 * arrival in the Mainmenu scene, plus a start with no network. It also checks that separate
 * launches seed Unity's random generator differently. StringCompressorTests round-trips text
 * through both compression pairs.
 */
using System.Linq;
using Ixnenor.MazeMilitia.Gameplaycode;
using UnityEngine;
using Xunit;

namespace MazeMilitia.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchShowsTheLanguageBoxThenLoadsTheMainMenu()
        {
            var game = new GameRun();
            string first = game.Run("wait 2", "screen");
            Assert.Contains("panel SelectLanguageBox", first);
            Assert.DoesNotContain("panel LoadingPanel", first);

            // OK hides the box, and within 0.7 seconds the loading panel is up.
            string after = game.Run("press SelectLanguageBox.OnOkButtonClicked", "wait 0.7", "screen");
            Assert.Contains("panel LoadingPanel", after);
            Assert.DoesNotContain("panel SelectLanguageBox", after);
            // Three more seconds reach the main menu, and the choice is stored as languageSelected
            // = 1.
            game.Run("wait 3");
            Assert.Equal("Mainmenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Equal(1, PlayerPrefs.GetInt("languageSelected"));

            // Unity seeds at each launch: two starts with no test's seed draw different numbers.
            var draws = new int[2];
            for (int i = 0; i < 2; i++)
            {
                // Each host gets its own folder, the run's folder with the index appended, and its
                // output is discarded. A number is drawn right after each start.
                new MazeMilitia.Host.GameHost(new MazeMilitia.Host.HostSettings { DataFolder = game.DataFolder + i }, System.IO.TextWriter.Null).Start();
                draws[i] = Random.Range(0, int.MaxValue);
            }
            Assert.NotEqual(draws[0], draws[1]);
        }

        [Fact]
        public void LaterLaunchSkipsTheLanguageBox()
        {
            var game = new GameRun();
            game.Run("wait 2", "click French", "press SelectLanguageBox.OnOkButtonClicked", "wait 3");
            // Choosing French logs an analytics event with the code fr.
            Assert.Contains("Analytics event: LanguageSelection (language_code=fr)", Debug.Lines);

            var again = game.Restart();
            // The saved language is applied at restart, before any step runs.
            Assert.Equal("French", I2.Loc.LocalizationManager.CurrentLanguage);
            string screen = again.Run("wait 1.2", "screen");
            Assert.DoesNotContain("panel SelectLanguageBox", screen);
            Assert.Contains("panel LoadingPanel", screen);
            again.Run("wait 2");
            Assert.Equal("Mainmenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void NoNetworkLeavesTheTimeUnknownAndStillLoads()
        {
            var game = new GameRun(network: false);
            game.Run("wait 2", "press SelectLanguageBox.OnOkButtonClicked", "wait 3");
            // With no network the time stays DateTime.MinValue and the fetch failure is logged,
            // yet the menu still loads.
            Assert.Equal(System.DateTime.MinValue, InternetTime.CurrentUtcTime);
            Assert.Contains("Fetch failed for unknown reason", Debug.Lines);
            Assert.Equal("Mainmenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        }
    }

    public class StringCompressorTests
    {
        [Fact]
        public void ZipRoundTripsLatinText()
        {
            // 519 characters, 500 of them repeated a's, so the zipped string comes out shorter.
            // The ñ checks that a non-ASCII letter survives.
            string text = "kills:12,deaths:3;ñ" + new string('a', 500);
            string zipped = StringCompressor.Zip(text);
            Assert.True(zipped.Length < text.Length);
            Assert.Equal(text, StringCompressor.UnZip(zipped));
        }

        [Fact]
        public void CompressStringRoundTripsUnicodeWithItsLengthPrefix()
        {
            // 313 characters but 319 UTF-8 bytes, since ✓, 漢 and 字 take three bytes each.
            string text = "Militia ✓ 漢字 " + new string('x', 300);
            string packed = StringCompressor.CompressString(text);
            byte[] raw = System.Convert.FromBase64String(packed);
            // The first four decoded bytes hold the UTF-8 byte count, here 319, not the character
            // count.
            Assert.Equal(System.Text.Encoding.UTF8.GetByteCount(text), System.BitConverter.ToInt32(raw, 0));
            Assert.Equal(text, StringCompressor.DecompressString(packed));
        }
    }
}
