/*
 * Applies the networked skin data to the model's skin loader.
 */
using UnityEngine;

namespace CharacterLogic.BasicAbilities
{
    public class Skin : Ability
    {
        public override void OnFixedUpdateNetwork()
        {
        }

        private void LateUpdate()
        {
            if (!Initialized)
            {
                return;
            }
            
            // Reloading only when the data differs avoids rebuilding the skin every frame.
            if (Model.SkinLoader.CurrentData != Data.SkinData) //Update a skin only if it really changed
            {
                Model.SkinLoader.SetSkinData(Data.SkinData);
            }
        }
    }
}
