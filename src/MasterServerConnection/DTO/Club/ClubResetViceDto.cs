/*
 * Serializable club payload naming a club and the user whose vice role is reset.
 */
using System;

namespace MasterServerConnection.DTO.Club
{
    [Serializable]
    public class ClubResetViceDto : ClubDto
    {
        public int ClubId;
        public int UserId;
    }
}
