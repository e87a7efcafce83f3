/*
 * Boots the game, clicks the menu's start button, then checks that a normal flight is under way
 * and the plane has moved forward.
 */
using UnityEngine;
using Xunit;

namespace Weltavex.Tests
{
    public class StartTests
    {
        [Fact]
        public void MenuThenStartButtonBeginsAFlight()
        {
            Fly.Boot();
            Assert.Equal(GameManager.GameStatusEnum.Idle, GameManager.CurrStatus);
            Assert.True(Fly.Click("Canvas/MainWidget/StartBtn"));
            // Advances the engine by 3 so the click can take effect before the checks below.
            Engine.Run(3);
            Assert.Equal(GameManager.GameStatusEnum.Gaming, GameManager.CurrStatus);
            Assert.Equal(GameManager.GameTypeEnum.Normal, GameManager.CurrGameType);
            Assert.True(PlaneController.Instance.transform.position.z > 0f);
        }
    }
}
