/*
 * Club change payload in which Closed, MinLevel and MaxMembers are nullable, so each can be left
 * null instead of being given a value.
 */
namespace MasterServerConnection.DTO.Club
{
    public class ClubUpdateDto : ClubDto
    {
        public int ClubId;
        public string Logo;
        public string Description;
        public bool? Closed;
        public int? MinLevel;
        public string MoneyData;
        public string BaseData;
        public int? MaxMembers;
    }
}
