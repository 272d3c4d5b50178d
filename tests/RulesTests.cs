// Rules that need no frame loop, through the project's own code.
using System;
using System.Collections.Generic;
using CharacterLogic.NetworkedData;
using CharacterLogic.PlayerUI.ChatUI;
using Extensions;
using MasterServerConnection.Models;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Checks rules of the project's own types with plain xUnit calls, with no game or server
    /// running. The rules covered are vector text parsing, skin data by part type and through its
    /// string form, club rating, roles and invitation limit, the club's networked form, message
    /// hashing, empty race requests and random strings. Each test builds its values directly and
    /// asserts on the results. The one culture change is undone in finally, so later tests keep the
    /// machine's culture.
    /// </summary>
    public class RulesTests
    {
        [Theory]
        [InlineData("(1.00, 2.50, -3.00)", 1f, 2.5f, -3f)]
        [InlineData("1,2.5,-3", 1f, 2.5f, -3f)]
        [InlineData("1,2", 0f, 0f, 0f)]
        [InlineData("", 0f, 0f, 0f)]
        [InlineData(null, 0f, 0f, 0f)]
        public void Vector3ConversionParsesBothFormsAndGivesZeroOtherwise(string text, float x, float y, float z)
        {
            // The parenthesized text and the bare comma list give the same vector. Fewer than
            // three numbers, or null, give Vector3.zero, so "1,2" yields (0, 0, 0).
            Assert.Equal(new Vector3(x, y, z), text.ToVector3());
        }

        [Fact]
        public void Vector3ConversionReadsBackItsOwnText()
        {
            Vector3 position = new Vector3(1.25f, -2f, 30.5f);
            Assert.Equal(position, Vector3Conversion.ToString(position).ToVector3());

            // On a machine whose decimal separator is a comma too.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, the same character that separates
            // components, so the round trip must not depend on the current culture.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal(position, Vector3Conversion.ToString(position).ToVector3());
            }
            finally
            {
                // Restoring in finally means a failed assertion can't leave de-DE in place for
                // later tests.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SkinDataIsSetAndReadByTypeAndComparedThroughItsJson()
        {
            SkinData skin = default;
            SkinPartType[] types = (SkinPartType[])Enum.GetValues(typeof(SkinPartType));
            foreach (SkinPartType type in types)
            {
                // SetByType returns the changed value instead of altering skin, so it is assigned
                // back. Each part gets its enum value plus 10.
                skin = skin.SetByType(type, (int)type + 10);
            }
            foreach (SkinPartType type in types)
            {
                Assert.Equal((int)type + 10, skin.GetByType(type));
            }
            // Sex reads 10 and HairColor reads 19, so their enum values are 0 and 9.
            Assert.Equal(10, skin.Sex);
            Assert.Equal(19, skin.HairColor);

            // The skin goes through its string form into a User and back. The copy equals the
            // original and has the same hash, and changing only Glasses breaks equality.
            SkinData copy = new User { SkinData = skin.AsString() }.GetSkinData;
            Assert.True(copy == skin);
            Assert.Equal(skin.GetHashCode(), copy.GetHashCode());
            Assert.True(copy.SetByType(SkinPartType.Glasses, 1) != skin);
            Assert.True(new User { SkinData = "" }.GetSkinData == default);
        }

        [Fact]
        public void ClubRatingRolesAndNetworkForm()
        {
            User president = new User { Id = 1, Rating = 10, ClubId = 5 };
            User vice = new User { Id = 2, Rating = 7, ClubId = 5 };
            User member = new User { Id = 3, Rating = 3, ClubId = 5 };
            Club club = new Club
            {
                Id = 5,
                FullName = "Night Riders",
                Tag = "NR",
                President = president,
                VicePresident1 = vice,
                Members = new List<User> { president, vice, member },
                MaxMembers = 4,
                ChatRoom = new ChatRoom { Id = 42 }
            };
            president.Club = vice.Club = member.Club = club;

            // The rating sums the members: 10 + 7 + 3 = 20. A new Club rates 0.
            Assert.Equal(20, club.GetRating());
            Assert.Equal(0, new Club().GetRating());
            Assert.True(club.IsPresident(1));
            Assert.False(club.IsPresident(2));
            Assert.True(club.IsVice(2));
            Assert.False(club.IsVice(1));

            // The network form carries the club and chat room ids, the tag and the full name.
            NetworkedClubData data = club.AsNetwork();
            Assert.Equal(5, data.ClubId);
            Assert.Equal(42, data.ChatRoomId);
            Assert.Equal("NR", data.ClubTag.ToString());
            Assert.Equal("Night Riders", data.ClubName.ToString());

            // A user without a club can't invite, and neither can a plain member. President and
            // vice can while three of four places are taken; once a fourth member fills the club,
            // the president no longer can.
            Assert.False(new User { Id = 9 }.CanInviteToClub());
            Assert.False(member.CanInviteToClub());
            Assert.True(president.CanInviteToClub());
            Assert.True(vice.CanInviteToClub());
            club.Members.Add(new User { Id = 4 });
            Assert.False(president.CanInviteToClub());
        }

        [Fact]
        public void MessageHashIsTheSameForTheSameMessageOnly()
        {
            DateTime time = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
            MessageCreation message = new MessageCreation { Time = time, Sender = "Ann", Text = "hi", ChatType = ChatType.Global };
            MessageCreation same = new MessageCreation { Time = time, Sender = "Ann", Text = "hi", ChatType = ChatType.Global };
            MessageCreation later = new MessageCreation { Time = time.AddMilliseconds(1), Sender = "Ann", Text = "hi", ChatType = ChatType.Global };
            // Equal fields give equal hashes, and one millisecond of difference in Time changes
            // the hash.
            Assert.Equal(message.GetHash(), same.GetHash());
            Assert.NotEqual(message.GetHash(), later.GetHash());
        }

        [Fact]
        public void RaceRequestIsEmptyOnlyByDefault()
        {
            Assert.True(default(RaceRequestData).IsEmpty());
            // A request with its values set is not empty.
            Assert.False(new RaceRequestData(1, 2, "Ann", "room").IsEmpty());
        }

        [Fact]
        public void RandomStringsHaveTheirLengthAndDiffer()
        {
            string hash = Utils.GenerateRandomHashString(8);
            Assert.Equal(8, hash.Length);
            // Two calls are expected to differ. RandomRoomName gives 16 characters.
            Assert.NotEqual(hash, Utils.GenerateRandomHashString(8));
            string room = Utils.RandomRoomName();
            Assert.Equal(16, room.Length);
            Assert.NotEqual(room, (string)Utils.RandomRoomName());
        }
    }
}
