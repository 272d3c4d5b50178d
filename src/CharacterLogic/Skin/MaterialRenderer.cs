/*
 * A serializable reference to one material slot, selected by index, on a renderer.
 */
using UnityEngine;

namespace CharacterLogic.Skin
{
    [System.Serializable]
    public class MaterialRenderer
    {
        public Renderer Renderer;
        public int MaterialID;
    }
}
