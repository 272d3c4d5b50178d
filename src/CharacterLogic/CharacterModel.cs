/*
 * On every render frame, feeds each active skin animator the Grounded flag and the horizontal
 * speed taken from the root's KCC.
 */
using System.Linq;
using UnityEngine;

namespace CharacterLogic
{
    using Fusion;
    using Skin;

    public class CharacterModel : NetworkBehaviour
    {
        [SerializeField] private CharacterRoot _root;
        [SerializeField] private SkinLoader _skinLoader;

        public SkinLoader SkinLoader => _skinLoader;

        /// <summary>
        /// Parameter names are hashed once and shared by all instances.
        /// </summary>
        private static readonly int MoveSpeed = Animator.StringToHash("MoveSpeed");
        private static readonly int Grounded = Animator.StringToHash("Grounded");

        public override void Render()
        {
            if (_root == null)
                return;

            foreach (var animator in _skinLoader.Animators.Where(animator => animator.gameObject.activeSelf))
            {
                var velocity = _root.KCC.RealVelocity;
                // Vertical speed is dropped, so jumping or falling does not raise MoveSpeed.
                velocity.y = 0;

                animator.SetBool(Grounded, _root.KCC.IsGrounded);
                animator.SetFloat(MoveSpeed, velocity.magnitude);
            }
        }
    }
}
