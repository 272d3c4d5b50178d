/*
 * Serializable club payload naming a club and the user invited to it.
 */
using System;

namespace MasterServerConnection.DTO.Club
{
    [Serializable]
    public class ClubInviteDto : ClubDto
    {
        public int ClubId;
        public int InviteeId;
    }
}
