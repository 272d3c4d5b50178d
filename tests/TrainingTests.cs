// The training arena: its bots, debug text and the rules of its rewards, deaths and actions.
using System;
using System.Linq;
using System.Reflection;
using GameServer.Sumo;
using GameServer.Sumo.ML;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Policies;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Checks the rules of the ML training arena by booting the Training scene and driving its two
    /// bots directly. The constructor waits a second so the arena controller and the bot spawner
    /// exist before they are looked up, and every test shares those references. Most tests skip the
    /// game loop: they set positions, targets or the timer, call one step by hand (a distance
    /// check, one FixedUpdate, the death trigger, an action) and read the change in cumulative
    /// reward. The rest press keys through the test game.
    /// </summary>
    [Collection("Game")]
    public sealed class TrainingTests : IDisposable
    {
        private readonly TestGame _game;
        private readonly SumoController_ML _arena;
        private readonly SumoBot[] _bots;

        public TrainingTests(MasterServerFixture server)
        {
            _game = new TestGame(server.Url, "Training");
            _game.Run("wait 1");
            _arena = UnityEngine.Object.FindObjectOfType<SumoController_ML>();
            _bots = UnityEngine.Object.FindObjectOfType<SumoBotSpawner_ML>().Bots.ToArray();
        }

        public void Dispose()
        {
            // Keys are released before disposing, so a held key does not carry into the next
            // test's game.
            _game.Run("key W up", "key A up", "key Space up");
            _game.Dispose();
        }

        [Fact]
        public void BotsSpawnWithTeamIdsDriveFromTheKeysAndTheDebugTextShowsTimerAndReward()
        {
            Assert.Equal(new[] { 0, 1 }, _bots.Select(b => b.GetComponent<BehaviorParameters>().TeamId));
            // Bot 0 spawns at x = -4 and bot 1 at x = 4; rounding absorbs small physics drift.
            Assert.Equal(new[] { -4f, 4f }, _bots.Select(b => MathF.Round(b.transform.position.x)));
            string debug = string.Join("\n", _game.Screen());
            Assert.Contains("Canvas/Debug: T:9.", debug);
            Assert.Contains($"Reward:{_bots[0].GetCumulativeReward()}", debug);

            float reward = _bots[0].GetCumulativeReward();
            _game.Run("key W down", "wait 1");
            Assert.True(_bots.All(b => b.transform.position.z > 2));
            // Moving must change bot 0's reward, whatever the sign of the change.
            Assert.NotEqual(reward, _bots[0].GetCumulativeReward());
        }

        [Fact]
        public void OnlyANewBestDistancePays()
        {
            SumoBot bot = _bots[0];
            Vector3 start = bot.transform.position;
            // A target 20 ahead makes each unit of new best distance worth 1/20 of the full 100,
            // scaled by 1/50.
            bot.SetTargetPosition(start + new Vector3(0, 0, 20));
            float Paid(float z)
            {
                float before = bot.GetCumulativeReward();
                bot.transform.position = start + new Vector3(0, 0, z);
                bot.DistanceRewardCheck();
                return bot.GetCumulativeReward() - before;
            }

            // Reaching z = 5 pays 5 / 20 * 100 / 50 = 0.5 and makes 5 the best.
            Assert.Equal(5f / 20 * 100 / 50, Paid(5), 4);
            Assert.Equal(0f, Paid(2));
            // Falling back to 2, then returning to the old best of 5, beats nothing and pays
            // nothing.
            Assert.Equal(0f, Paid(5));
            // Only the 3 units past the old best of 5 pay: 3 / 20 * 100 / 50 = 0.3.
            Assert.Equal(3f / 20 * 100 / 50, Paid(8), 4);
        }

        [Fact]
        public void ABotOutsideTheZoneIsPenalisedAndOneInsideIsRewardedByCloseness()
        {
            SumoSurviveTrigger zone = UnityEngine.Object.FindObjectOfType<SumoSurviveTrigger>();
            float step = Time.fixedDeltaTime;
            // The trigger's list is cut to bot 0 alone, so bot 1 counts as outside the zone
            // whatever its position.
            zone._bots.Clear();
            zone._bots.Add(_bots[0]);
            _arena.Timer = 5;
            float Step(float distance, out float outside)
            {
                _bots[0].transform.position = zone.transform.position + new Vector3(distance, 0, 0);
                // Both targets are reset to the zone centre before each step, so the rewards are
                // measured against the centre.
                float[] before = _bots.Select(b => { b.SetTargetPosition(zone.transform.position); return b.GetCumulativeReward(); }).ToArray();
                _arena.FixedUpdate();
                outside = _bots[1].GetCumulativeReward() - before[1];
                return _bots[0].GetCumulativeReward() - before[0];
            }

            // Ten-second rounds; the zone is 16 wide after the first switch.
            Assert.Equal(20f / 10 * step / 50, Step(0, out float penalty), 6);
            // For example, with a 0.02 s fixed step the outside bot loses 1 / 10 * 0.02 / 50 =
            // 0.00004, and the centred bot gains 20 times that.
            Assert.Equal(-1f / 10 * step / 50, penalty, 6);
            Assert.Equal(-1f, _bots[1].IsInsideZone);
            Assert.Equal(20f / 10 * step * 0.5f / 50, Step(8, out _), 6);
            // At 8 from the centre the closeness factor is 0.5, which halves the reward paid at
            // the centre.
            Assert.Equal(0.5f, _bots[0].IsInsideZone, 4);
        }

        [Fact]
        public void TheDeathTriggerEndsEveryEpisodeAndRestartsTheArenaWhenTooFewBotsRemain()
        {
            SumoDeathTrigger death = UnityEngine.Object.FindObjectOfType<SumoDeathTrigger>();
            SumoBot bot = _bots[0];
            // The episode is ended before the counter is hooked up, so only the episodes that the
            // trigger starts are counted.
            bot.EndEpisode();
            int episodes = 0;
            Array.ForEach(_bots, b => b.EpisodeBegin += () => episodes++);
            bot.transform.position = death.transform.position;
            // OnTriggerEnter is private, so reflection calls it with the bot's collider in place
            // of a physics contact.
            typeof(SumoDeathTrigger).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(death, new object[] { bot.GetComponent<Collider>() });

            // The round ends every bot's episode, so the next round's rewards start from zero.
            Assert.Equal(2, episodes);
            Assert.Equal(0f, bot.GetCumulativeReward());
            Assert.False(bot.IsDead);
            Assert.Equal(new Vector3(-4, 0.8f, 0), bot.transform.position);
            Assert.Equal(0.5f, _arena.Timer);
            Assert.False(_arena.GameStarted);
        }

        [Fact]
        public void TheThreeDiscreteActionsAreThrottleSteerAndHandbrake()
        {
            SumoBotAgent agent = _bots[0].Agent;
            agent.OnActionReceived(new ActionBuffers(new ActionSegment<int>(new[] { 2, 0, 1 })));
            // Each branch maps 0, 1 and 2 to -1, 0 and 1 for throttle and steering; handbrake 1
            // means on.
            Assert.Equal((1f, -1f, 1f), (agent.AccelerationInput, agent.SteerInput, agent.HandbrakeInput));
            agent.OnActionReceived(new ActionBuffers(new ActionSegment<int>(new[] { 0, 2, 0 })));
            Assert.Equal((-1f, 1f, 0f), (agent.AccelerationInput, agent.SteerInput, agent.HandbrakeInput));

            _game.Run("key W down", "key A down", "key Space down");
            var keys = new ActionBuffers(new ActionSegment<int>(new int[3]));
            agent.Heuristic(in keys);
            // The heuristic turns W, A and Space into the same indices: full throttle, steer left
            // and handbrake.
            Assert.Equal(new[] { 2, 0, 1 }, new[] { keys.DiscreteActions[0], keys.DiscreteActions[1], keys.DiscreteActions[2] });
        }
    }
}
