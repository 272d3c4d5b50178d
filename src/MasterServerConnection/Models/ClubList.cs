/*
 * Serializable wrapper around a list of clubs that starts empty, not null.
 */
using System;
using System.Collections.Generic;

namespace MasterServerConnection.Models
{
    [Serializable]
    public class ClubList : IDataModel
    {
        public List<Club> Clubs = new List<Club>();
    }
}
