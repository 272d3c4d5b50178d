/*
 * Serializable club payload naming a club and whether the join follows an invitation.
 */
using System;
using MasterServerConnection.Models;

namespace MasterServerConnection.DTO.Club
{
    [Serializable]
    public class ClubJoinDto : ClubDto
    {
        public int ClubId;
        public bool Invited;
    }
}
