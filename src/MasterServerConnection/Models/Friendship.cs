/*
 * Links a user to a friend by both id and object reference.
 */
using UnityEngine;

namespace MasterServerConnection.Models
{
    public class Friendship
    {
        public int Id;
        public int UserId;
        public User User;
        public int FriendId;
        public User Friend;
    }
}
