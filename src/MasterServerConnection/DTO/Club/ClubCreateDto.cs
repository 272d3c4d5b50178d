/*
 * Serializable data for making a club: the Token inherited from ClubDto plus name, logo, tag,
 * description, closed flag and minimum level.
 */
using System;
using MasterServerConnection.Models;

namespace MasterServerConnection.DTO.Club
{
    [Serializable]
    public class ClubCreateDto : ClubDto
    {
        public string FullName;
        public string Logo;
        public string Tag;
        public string Description;
        public bool Closed;
        public int MinLevel;
    }
}
