// The City's player panels (chat, clubs, player profile, inbox), built in code.
using System;
using CharacterLogic.PlayerUI;
using UnityEngine;

namespace Player
{
    public static class Panels
    {
        public static UIPanel Chat(Transform parent) => throw new NotImplementedException();

        public static UIPanel Clubs(Transform parent) => throw new NotImplementedException();

        public static UIPanel Profile(Transform parent) => throw new NotImplementedException();

        public static UIPanel Inbox(Transform parent) => throw new NotImplementedException();
    }
}
