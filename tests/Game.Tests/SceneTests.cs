/*
 * Checks that a scene load keeps the old scene for at least a quarter second, then destroys the
 * old scene's objects but keeps the sound service and records the scene it left.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SceneTests : Stage
    {
        [Fact]
        public void LoadSceneSwitchesOnlyAfterTheSoundAndCoverFades()
        {
            SoundService sound = SceneServices();
            GameObject scenery = new GameObject("scenery");

            SceneService.LoadScene("language");
            FrameLoop.Step();
            Assert.Equal("logo", ActiveScene);

            Assert.True(FrameLoop.RunUntil(() => ActiveScene == "language", 2f));
            Assert.True(Time.realtimeSinceStartup >= 0.25f);
            // Unity's == reports a destroyed object as null, so this passes once the old scene's
            // objects are gone.
            Assert.True(scenery == null);
            Assert.False(sound == null);
            Assert.Equal("logo", SceneService.Previous());
        }
    }
}
