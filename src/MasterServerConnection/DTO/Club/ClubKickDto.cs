/*
 * Serializable club payload naming a club and the member to remove from it.
 */
using System;
using MasterServerConnection.Models;

namespace MasterServerConnection.DTO.Club
{
    [Serializable]
    public class ClubKickDto : ClubDto
    {
        public int ClubId;
        public int KickUserId;
    }
}
