/*
 * Names the input buttons, from jumping and steering to switching between car and pedestrian.
 */
namespace LocalInput
{
    public enum ButtonIDs
    {
        Jump,
        SwitchToCar,
        SteerLeft,
        SteerRight,
        Accelerate,
        Decelerate,
        Handbrake,
        SwitchToPedestrian
    }
}
