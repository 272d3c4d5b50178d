/*
 * Keeps lists of the players and bots whose colliders are currently inside this trigger. Entries
 * are added on enter and removed on exit, so other code can ask who is still in the ring. Clear
 * empties both lists.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using CharacterLogic;
using GameServer.Sumo.ML;
using UnityEngine;

namespace GameServer.Sumo
{
    public class SumoSurviveTrigger : MonoBehaviour
    {
        public List<CharacterRoot> _insiders = new List<CharacterRoot>();
        public List<SumoBot> _bots = new List<SumoBot>();

        public bool IsCharacterInside(CharacterRoot root)
        {
            return _insiders.Contains(root);
        }

        public bool IsBotInside(SumoBot bot)
        {
            return _bots.Contains(bot);
        }

        /// <summary>
        /// A value below 1 is raised to 1, so the zone never shrinks to nothing; a scale of 3 gives
        /// a uniform (3, 3, 3).
        /// </summary>
        public void SetScale(int scale)
        {
            scale = Mathf.Max(1, scale);
            transform.localScale = new Vector3(scale, scale, scale);
        }

        /// <summary>
        /// Each entering collider adds one entry, so a car with several colliders is listed several
        /// times. Each exiting collider removes one matching entry, which keeps the counts
        /// balanced.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            CarRoot root = other.GetComponentInParent<CarRoot>();
            if (root != null)
            {
                _insiders.Add(root.Owner);
            }

            SumoBot bot = other.GetComponentInParent<SumoBot>();
            if (bot != null)
            {
                _bots.Add(bot);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            CarRoot root = other.GetComponentInParent<CarRoot>();
            if (root != null)
            {
                _insiders.Remove(root.Owner);
            }

            SumoBot bot = other.GetComponentInParent<SumoBot>();
            if (bot != null)
            {
                _bots.Remove(bot);
            }
        }

        public void Clear()
        {
            _insiders.Clear();
            _bots.Clear();
        }
    }
}
