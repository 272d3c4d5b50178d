/*
 * Serializable club payload naming a club and the user given a vice role.
 */
using System;

namespace MasterServerConnection.DTO.Club
{
    [Serializable]
    public class ClubSetViceDto : ClubDto
    {
        public int ClubId;
        public int UserId;
    }
}
