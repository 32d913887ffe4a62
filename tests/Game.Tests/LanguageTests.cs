/*
 * Tests the language screen and the Localize component. The first test builds Language_Scene with
 * one LongButton per entry in Languages, taps French, then checks the stored preference, the
 * current language, the retitled screen, the glow sprite and the back button's move to settings.
 * The theory checks which text a Localize label shows for each stored language and key.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZalleRia;
using static Game.Tests.ScreenParts;

namespace Game.Tests
{
    public class LanguageTests : Stage
    {
        /// <summary>
        /// The order matters: the buttons are assigned to the scene's fields by these indices, and
        /// index 4 is french.
        /// </summary>
        static readonly string[] Languages = { "english", "english (uk)", "chinese (simplified)", "japanese", "french", "spanish", "german", "italian", "swedish", "norwegian", "danish", "finnish" };

        [Fact]
        public void PickingALanguageStoresItAndShowsTheTitleInIt()
        {
            Services();
            GameObject root = Root("language");
            Localize title = Label(root, "title", "SETTINGS_HELP_TITLE");
            LongButton[] buttons = new LongButton[Languages.Length];
            for (int i = 0; i < Languages.Length; i++) buttons[i] = LongButton(root, Languages[i], "SETTINGS_HELP_TITLE");
            GlobalButton back = GlobalButton(root, "back", "SETTINGS_HELP_TITLE");
            Language_Scene scene = Child(root, "Language_Scene").AddComponent<Language_Scene>();
            scene.titleText = title;
            scene.backButton = back;
            // The glow sprite from Square() is later matched by identity on the tapped button.
            scene.backerGlow = Square();
            scene.englishButton = buttons[0]; scene.englishUKButton = buttons[1]; scene.simpleChineseButton = buttons[2];
            scene.japaneseButton = buttons[3]; scene.frenchButton = buttons[4]; scene.spanishButton = buttons[5];
            scene.germanButton = buttons[6]; scene.italianButton = buttons[7]; scene.swedishButton = buttons[8];
            scene.norwegianButton = buttons[9]; scene.danishButton = buttons[10]; scene.finnishButton = buttons[11];
            Activate(root);

            LongButton french = buttons[4];
            BoxCollider frenchCollider = french.GetComponent<BoxCollider>();
            // French is tapped only once its collider is on, and no language has been set up
            // before that tap.
            Assert.True(FrameLoop.RunUntil(() => frenchCollider.enabled, 2f));
            Assert.Equal("Settings", title.GetComponent<Text>().text);
            Assert.False(LocalService.hasLangSetup());

            // SendMessage calls the button's tapped method as a real tap would.
            french.SendMessage("tapped");
            // The title changes to the French text within 2 s, and both the preference and
            // CurrentLanguage read "french".
            Assert.True(FrameLoop.RunUntil(() => title.GetComponent<Text>().text == "Réglages", 2f));
            Assert.Equal("french", PlayerPrefs.GetString("Language"));
            Assert.Equal("french", LocalService.CurrentLanguage);
            // The button's collider comes back on within 3 s and its back renderer shows the glow
            // sprite.
            Assert.True(FrameLoop.RunUntil(() => frenchCollider.enabled, 3f));
            Assert.Same(scene.backerGlow, french.back.GetComponent<SpriteRenderer>().sprite);

            // Tapping the back icon leads to the "settings" scene within 2 s.
            back.icon.SendMessage("tapped");
            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "settings", 2f));
        }

        [Theory]
        [InlineData("german", "MOTORS", false, "Motoren")]
        [InlineData("klingon", "MOTORS", false, "Motors")]
        [InlineData("german", "NO_SUCH_KEY", false, "NO_SUCH_KEY")]
        [InlineData("german", "MOTORS", true, "Motors")]
        public void LocalizeShowsTheStoredLanguageElseEnglishElseTheKey(string stored, string key, bool englishOnly, string shown)
        {
            // The preference is stored before Services() runs.
            PlayerPrefs.SetString("Language", stored);
            Services();
            GameObject root = Root("screen");
            Localize label = Label(root, "label", key);
            label.englishOnly = englishOnly;
            Activate(root);
            FrameLoop.Step();
            Assert.Equal(shown, label.GetComponent<Text>().text);
        }
    }
}
