using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// One game for the whole test run, started as the player starts it: the server stand-in on a free
    /// port, the two scenes' loaders, scene 0 and the player loop until scene 1 is up. The first test
    /// that needs the main scene names the new player (the set-name popup holds the game until then).
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly GameServer.Server server;
        public readonly string dataDir;

        public GameFixture()
        {
            dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataDir);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
            server = new GameServer.Server(dataDir);
            server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
            Environment.SetEnvironmentVariable("GAME_UPLOAD_URL", server.Url + "upload");
            Engine.Reset();
            Engine.RegisterSceneLoader(0, Player.Scenes.LoadStartScene);
            Engine.RegisterSceneLoader(1, Player.Scenes.LoadGameScene);
        }

        public void Dispose()
        {
            server.Stop();
        }

        /// <summary>Edits the server's data file while it is stopped.</summary>
        public void EditServer(Action<JsonObject> edit)
        {
            Engine.RunFor(0.5f);
            int port = new Uri(server.Url).Port;
            server.Stop();
            string file = Path.Combine(dataDir, "server.json");
            JsonObject data = File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)).AsObject() : new JsonObject();
            edit(data);
            File.WriteAllText(file, data.ToJsonString());
            server.Start(port);
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>Helpers the tests share: starting the game, waiting on it in game time and driving the battle.</summary>
    public static class Play
    {
        /// <summary>
        /// Starts the game from scene 0 and runs it until the new main scene is up and its start-up
        /// chain is through: a new player is named, the join gift taken, a pending daily reward
        /// popup passed on to the spin and the spin closed.
        /// </summary>
        public static void StartGame()
        {
            UIManager old = UnityEngine.Object.FindObjectOfType<UIManager>();
            UIManager.isInited = false;
            Application.LoadLevel(0);
            Until(() => Application.loadedLevel == 1 && Singleton<DataManager>.Instance.userData.loadComplete
                && UnityEngine.Object.FindObjectOfType<UIManager>() is UIManager ui && ui != old, 60f);
            Engine.RunFor(1f);
            if (!Singleton<DataManager>.Instance.userData.setName)
            {
                PopupSetName.Instance.nameInput.value = "Tester";
                PopupSetName.Instance.OnClickConfirm();
            }
            Until(() => UIManager.isInited || IsOpen("PopupJoinEvent") || IsOpen("PopupReward"));
            if (IsOpen("PopupJoinEvent"))
            {
                PopupJoinEvent.Instance.Close();
                Until(() => UIManager.isInited || IsOpen("PopupReward"));
            }
            if (IsOpen("PopupReward"))
            {
                SingletonMono<UIManager>.Instance.OnClickReward();
                Until(() => IsOpen("PopupSpin"));
                SpinGame.Instance.Close();
            }
            Until(() => UIManager.isInited);
            // The tests' player has reviewed, so a boss clear does not stop the battle at the review popup.
            Singleton<DataManager>.Instance.userData.reviewed = true;
        }

        /// <summary>The server stand-in's data file as it stands (the fixture keeps it in GAME_DATA_DIR).</summary>
        public static JsonObject ServerFile()
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "server.json"))).AsObject();
        }

        /// <summary>Whether the popup under "/UI Root/Popup" shows its frame.</summary>
        public static bool IsOpen(string popup)
        {
            return GameObject.Find("/UI Root/Popup/" + popup + "/Popup").activeInHierarchy;
        }

        /// <summary>Clicks away the battle tooltip, up to three times while it shows.</summary>
        public static void DismissTooltips()
        {
            for (int i = 0; i < 3 && GameTooltip.Instance.IsShow(); i++) GameTooltip.Instance.OnClick();
        }

        /// <summary>Runs until the battle is not paused and a wave has enemies alive.</summary>
        public static void UntilWave()
        {
            Until(() => !GameManager.Instance.isPauseBattle && UnitManager.Instance.GetEnemyAliveCount() > 0, 20f);
        }

        /// <summary>
        /// Closes a popup and fails when, in the next 1.5 game seconds, something turns the UI camera to the popup layer.
        /// UIManager's own check of the open popups, every 20 frames, is held off meanwhile: it would hide a late focus.
        /// </summary>
        public static void StaysUnfocused(Action close)
        {
            UIManager ui = UIManager.Instance;
            ui.enabled = false;
            try
            {
                close();
                Assert.False(Engine.RunUntil(() => ui.uiCamera.eventReceiverMask == 1 << (int)LayerType.Popup, 1.5f), "a closed popup took the focus");
            }
            finally
            {
                ui.enabled = true;
            }
        }

        /// <summary>Kills every unit of the team with one hit of its current HP.</summary>
        public static void Kill(IEnumerable<Unit> team) => team.ToList().ForEach(u => u.OnBeHit(null, u.GetCurHP(), false));

        /// <summary>Runs the player loop until the condition holds; fails the test when it never does.</summary>
        public static void Until(Func<bool> condition, float gameSeconds = 30f)
        {
            Assert.True(Engine.RunUntil(condition, gameSeconds), "the game did not get there in " + gameSeconds + " game seconds");
        }
    }
}
