using System.Linq;
using CloudStandIn;
using PlayerStandIn;
using UnityEngine;
using Xunit;
using ZalleRia;

namespace Game.Tests
{
    public class BootTests : Stage
    {
        [Theory]
        [InlineData(null, "language")]
        [InlineData("english", "connectivity")]
        public void LogoLeadsToLanguageSetupOrConnectivity(string savedLanguage, string next)
        {
            using (CloudServer cloud = new CloudServer(0, null))
            {
                cloud.Start();
                // Only the english case writes a saved language; the null case leaves it unset,
                // which is what sends boot to the language scene.
                if (savedLanguage != null) PlayerPrefs.SetString("Language", savedLanguage);
                Boot.Start(new PlayerOptions { DataPath = DataPath, AppPort = FreePort(), CloudApi = cloud.BaseUrl, FirmwareList = cloud.FirmwareListUrl });
                FrameLoop.Step();
                Assert.True(SoundService.Playing("SWTheme"));

                Assert.True(Boot.Send("StarWars_Scene logo_done"));
                Assert.True(FrameLoop.RunUntil(() => ActiveScene == next, 3f, true));
                Assert.True(GameObject.Find("SoundService") != null);
                // The start-up check goes out on the first frame; its answer may come after the scene change.
                Assert.True(FrameLoop.RunUntil(() => cloud.RequestLog.Any(line => line.Contains("apionline")), 3f, true));
            }
        }
    }
}
