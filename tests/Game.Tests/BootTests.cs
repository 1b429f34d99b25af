using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void LoaderShowsALocalisedTipThenLoadsTheGameScene()
        {
            Play.Start(seed: 7);   // the loader scene's first frame, then frames until it has loaded the scene "Game"

            string tip = Program.LoadingTip;
            Assert.False(string.IsNullOrEmpty(tip));
            Assert.DoesNotContain("open_", tip);
            Assert.Equal(60, Application.targetFrameRate);
            Assert.Equal(GameScene.Game, EngineHost.CurrentScene);
            Assert.Null(Object.FindObjectOfType<GameLoader>());
        }
    }
}
