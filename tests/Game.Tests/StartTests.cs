using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Game")]
    public class StartTests
    {
        [Fact]
        public void StartReachesTheMainSceneWithTheLoadedUser()
        {
            Play.StartGame();
            UserData user = Singleton<DataManager>.Instance.userData;
            Assert.Equal(1, Application.loadedLevel);
            Assert.True(user.loadComplete);
            Assert.False(string.IsNullOrEmpty(user.userID));
        }
    }
}
