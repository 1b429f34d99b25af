using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BootTests
    {
        [Fact]
        public void LoaderShowsALocalisedTipThenLoadsTheGameScene()
        {
            EngineHost.Log = s => { };
            EngineHost.Reset();
            EngineHost.Configure(Play.NewDataFolder(), 7);
            GameScene.Register();
            EngineHost.LoadScene(GameScene.Loader);
            EngineHost.Step();

            var tip = Object.FindObjectsOfType<Text>().Single(t => t.name == "LoadingText").text;
            Assert.False(string.IsNullOrEmpty(tip));
            Assert.DoesNotContain("open_", tip);
            Assert.Equal(60, Application.targetFrameRate);

            for (int i = 0; i < 5 && EngineHost.CurrentScene != GameScene.Game; i++) EngineHost.Step();
            Assert.Equal(GameScene.Game, EngineHost.CurrentScene);
            Assert.Null(Object.FindObjectOfType<GameLoader>());
        }
    }
}
