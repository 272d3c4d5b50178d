/*
 * Abstract base for the club payloads, which all inherit its Token field.
 */
using MasterServerConnection.Models;

namespace MasterServerConnection.DTO.Club
{
    public abstract class ClubDto
    {
        public string Token;
    }
}
