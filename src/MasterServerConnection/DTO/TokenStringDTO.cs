/*
 * Serializable pair of a token and one string value.
 */
using System;

namespace MasterServerConnection.DTO
{
    [Serializable]
    public class TokenStringDTO
    {
        public string Token;
        public string Value;
    }
}
