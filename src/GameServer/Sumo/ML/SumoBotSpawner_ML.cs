/*
 * Creates the training bots at the spawn points on Awake and returns them to those points on
 * Restart. With several bots, bot i spawns at point i and gets team id i. With exactly one bot, a
 * random point is picked.
 */
using System.Collections.Generic;
using Unity.MLAgents.Policies;
using UnityEngine;

namespace GameServer.Sumo.ML
{
    public class SumoBotSpawner_ML : MonoBehaviour
    {
        [SerializeField] private SumoBot _bot;
        [SerializeField] private int _amount;
        [SerializeField] private List<Transform> _points;
        public List<SumoBot> Bots = new List<SumoBot>();

        public void Awake()
        {
            // Any _amount other than 1 takes this branch, so 0 creates no bots. _points must hold
            // at least _amount entries.
            if(_amount != 1)
                for (var i = 0; i < _amount; i++)
                {
                    var bot = Instantiate(_bot, _points[i].position, _points[i].rotation, transform);
                    bot.GetComponentInChildren<BehaviorParameters>().TeamId = i;
                    Bots.Add(bot);
                }
            else
            {
                var index = Random.Range(0, _points.Count);
                var bot = Instantiate(_bot, _points[index].position, _points[index].rotation, transform);
                bot.GetComponentInChildren<BehaviorParameters>().TeamId = 0;
                Bots.Add(bot);
            }
        }

        public void Restart()
        {
            for (var i = 0; i < Bots.Count; i++)
            {
                var bot = Bots[i];
                // Bot i always returns to point i. A single bot therefore restarts at point 0, not
                // at the random point it first spawned at.
                bot.transform.SetPositionAndRotation(_points[i].position, _points[i].rotation);
                bot.Controller.Restart();
                bot.Revive();
            }
        }
    }
}
