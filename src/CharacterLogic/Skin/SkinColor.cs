/*
 * A serializable pairing of material slots with the skin part whose colour they display.
 */
using System.Collections.Generic;
using MasterServerConnection.Models;

namespace CharacterLogic.Skin
{
    [System.Serializable]
    public class SkinColor
    {
        public List<MaterialRenderer> MaterialRenderers;
        public SkinPartType SkinPartColor;
    }
}
