/*
 * Sends club_join with the ClubJoinDto as one JSON string, serialized with the shared settings,
 * and gets a string answer. SetDto must run first, and its DTO is kept for later sends.
 */
using System.Threading.Tasks;
using MasterServerConnection.DTO.Club;
using Newtonsoft.Json;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubJoin : Request<string>
    {
        protected override string Method => "club_join";
        private ClubJoinDto _dto;
        public ClubJoin SetDto(ClubJoinDto dto)
        {
            _dto = dto;
            return this;
        }

        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, JsonConvert.SerializeObject(_dto, JsonSettings));
        }
    }
}
