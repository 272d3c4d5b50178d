/*
 * Raises an event for each player car or bot whose collider enters this trigger, so that listeners
 * can count it as fallen out.
 */
using System;
using CarLogic;
using CharacterLogic;
using GameServer.Sumo.ML;
using UnityEngine;

namespace GameServer.Sumo
{
    public class SumoDeathTrigger : MonoBehaviour
    {
        public event Action<CharacterRoot> PlayerDied;
        public event Action<SumoBot> BotDied;

        /// <summary>
        /// Both lookups run for every collider, so an object carrying both a car root and a bot
        /// raises both events.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            CarRoot root = other.GetComponentInParent<CarRoot>();
            if (root != null)
            {
                PlayerDied?.Invoke(root.Owner);
                Debug.Log("Player DIED!");
            }

            SumoBot bot = other.GetComponentInParent<SumoBot>();
            if (bot != null)
            {
                BotDied?.Invoke(bot);
            }
        }
    }
}
