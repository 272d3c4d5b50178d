/*
 * Sends club_create with the ClubCreateDto serialized to one JSON string using the shared
 * settings, which preserve references and drop null members. The answer is parsed as the created
 * Club. Call SetDto before Run.
 */
using System.Threading.Tasks;
using MasterServerConnection.DTO.Club;
using MasterServerConnection.Models;
using Newtonsoft.Json;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubCreate : Request<Club>
    {
        protected override string Method => "club_create";
        private ClubCreateDto _dto;
        public ClubCreate SetDto(ClubCreateDto dto)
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
