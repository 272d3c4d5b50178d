/*
 * Serializable club record with its profile, leadership slots, member list, free-form money and
 * base data strings, member cap and chat room. The helpers answer rating and role questions by
 * user id, and AsNetwork copies the parts needed for networked play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterLogic.NetworkedData;
using Fusion;

namespace MasterServerConnection.Models
{
    [Serializable]
    public class Club : IDataModel
    {
        public int Id;
        public string FullName;
        public string Logo;
        public string Tag;
        public string Description;
        public bool Closed;
        public int MinLevel;
        
        public User President;
        public User VicePresident0;
        public User VicePresident1;
        public List<User> Members;
        
        public string MoneyData;
        public string BaseData;
        public int MaxMembers;
        
        public ChatRoom ChatRoom;

        public int GetRating()
        {
            // Sums member ratings, giving 0 when Members is null. For example, members rated 120
            // and 80 give 200.
            return Members?.Sum(m => m.Rating) ?? 0;
        }
        public bool IsVice(int id)
        {
            // Checks both vice slots. An empty slot yields null, which never equals an int id.
            return VicePresident0?.Id == id || VicePresident1?.Id == id;
        }

        public bool IsPresident(int id)
        {
            // An empty President slot gives false.
            return President?.Id == id;
        }

        public NetworkedClubData AsNetwork()
        {
            // ChatRoom must be non-null here, since its Id is read.
            return new NetworkedClubData()
            {
                ClubTag = Tag,
                ChatRoomId = ChatRoom.Id,
                ClubId = Id,
                ClubName = FullName
            };
        }
    }
}
