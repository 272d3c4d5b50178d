/*
 * A ScriptableObject asset holding character movement tuning. It stores move speed, jump impulse,
 * separate gravity for rising and falling, and separate acceleration and deceleration on the
 * ground and in the air.
 */
using UnityEngine;

namespace Configs
{
    /// <summary>
    /// Lets designers create these assets from the Create menu. The values are set in the inspector
    /// and are read-only from code.
    /// </summary>
    [CreateAssetMenu(fileName = "PlayerMovementConfig", menuName = "FENTARO/PlayerMovementConfig")]
    public class CharacterMoveConfig : ScriptableObject
    {
        [field: SerializeField] public float MoveSpeed { get; private set; } = 10;
        [field: SerializeField] public float JumpImpulse { get; private set; } = 10;
        /// <summary>
        /// Gravity values are negative, meaning downward acceleration.
        /// </summary>
        [field: SerializeField] public float UpGravity { get; private set; } = -25;
        [field: SerializeField] public float DownGravity { get; private set; } = -40;
        [field: SerializeField] public float GroundAcceleration { get; private set; } = 55;
        [field: SerializeField] public float GroundDeceleration { get; private set; } = 25;
        [field: SerializeField] public float AirAcceleration { get; private set; } = 25;
        [field: SerializeField] public float AirDeceleration { get; private set; } = 1.3f;
    }
}
