/*
 * Networked state of one character: the user it belongs to, nickname, skin, whether it walks or
 * drives, its walking velocity, its car and the car upgrades bought in the garage. Apply fills it
 * from the master server's user on the state authority; the upgrade RPCs let the owner change the
 * upgrade slots there. It also links the character's root, club data and race data.
 */
using CarLogic;
using Fusion;
using MasterServerConnection.Models;
using UnityEngine;

namespace CharacterLogic.NetworkedData
{
    public class CharacterData : NetworkBehaviour
    {
        [SerializeField] private CharacterRoot _characterRoot;
        [SerializeField] private CharacterClubsData _clubsData;
        [SerializeField] private CharacterRacesData _racesData;

        [Networked] public int UserId { get; set; }
        [Networked] public NetworkString<_16> NickName { get; set; }
        [Networked] public SkinData SkinData { get; set; }
        [Networked] public bool IsPedestrian { get; set; }
        [Networked] public Vector3 MoveVelocity { get; set; }
        [Networked] public CarRoot CurrentCar { get; set; }

        /// <summary>
        /// Upgrade IDs as AllUpgrades numbers them, from 1; 0 marks an empty slot.
        /// </summary>
        [Networked, Capacity(8)] public NetworkArray<int> CarUpgrades { get; }

        public CharacterRoot CharacterRoot => _characterRoot;
        public CharacterClubsData ClubsData => _clubsData;
        public CharacterRacesData RacesData => _racesData;

        public override void Spawned()
        {
            // A character always starts on foot.
            if (HasStateAuthority)
                IsPedestrian = true;
        }

        public void Apply(User user)
        {
            UserId = user.Id;
            NickName = user.Nickname;
            SkinData = user.GetSkinData;
            // A user without a club gets empty club data, so no tag is shown.
            _clubsData.Data = user.Club?.AsNetwork() ?? default;
        }

        /// <summary>
        /// Takes the first empty slot; an upgrade already bought or a full array changes nothing.
        /// </summary>
        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_AddCarUpgrade(int id)
        {
            if (HasCarUpgrade(id))
                return;

            int slot = SlotOf(0);
            if (slot != -1)
                CarUpgrades.Set(slot, id);
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_RemoveCarUpgrade(int id)
        {
            int slot = SlotOf(id);
            if (slot != -1)
                CarUpgrades.Set(slot, 0);
        }

        public bool HasCarUpgrade(int id) => SlotOf(id) != -1;

        private int SlotOf(int id)
        {
            for (int i = 0; i < CarUpgrades.Length; i++)
            {
                if (CarUpgrades.Get(i) == id)
                    return i;
            }

            return -1;
        }
    }
}
