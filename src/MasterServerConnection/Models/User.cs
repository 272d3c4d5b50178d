/*
 * Serializable user record with identity, saved position, skin and money strings, rating, club
 * invitations, friendships, partner and club. The helpers decode the stored position and skin,
 * tell whether this is the local user, and decide whether the user may invite others to the club.
 */
using System;
using System.Collections.Generic;
using Extensions;
using WebSocketSharp;
using UnityEngine;

namespace MasterServerConnection.Models
{
    [Serializable]
    public class User : IDataModel
    {
        public int Id;
        public string Token;
        public string Nickname;
        public string LastPosition;
        public string SkinData;
        public string MoneyData;
        public int Rating;
        public List<int> ClubInvitations = new List<int>();
        public List<Friendship> Friendships = new List<Friendship>();
        
        public int PartnerId;
        public User Partner;
        public int ClubId;
        public Club Club;

        public Vector3 GetLastPosition() => LastPosition.ToVector3();
        /// <summary>
        /// A null or empty SkinData string gives default, with all ten fields zero. Otherwise the
        /// string is parsed as SkinData JSON.
        /// </summary>
        public SkinData GetSkinData => SkinData.IsNullOrEmpty() ? default : UnityEngine.JsonUtility.FromJson<SkinData>(SkinData);
        
        
        public bool IsMine()
            => Token == LocalSaveSystem.LocalData.User.Token;

        public bool HasClub()
            => ClubId != 0;

        /// <summary>
        /// Requires a club, the president or a vice role, and a free place. Club must be set
        /// whenever ClubId is non-zero. For example, 19 members with MaxMembers 20 gives true,
        /// while 20 members gives false.
        /// </summary>
        public bool CanInviteToClub()
        {
            if (!HasClub()) return false;
            if (!Club.IsPresident(Id) && !Club.IsVice(Id)) return false;
            return Club.Members.Count < Club.MaxMembers;
        }
        
    }
}
