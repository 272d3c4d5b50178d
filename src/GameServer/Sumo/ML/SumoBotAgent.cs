/*
 * An ML-Agents agent that also acts as the car's input source. It observes the target offset, the
 * next path corner, speed, heading and ray readings. It turns three discrete actions into
 * acceleration, steer and handbrake values that the car reads through ICarInputProvider. The
 * target comes in through SetSurviveTriggerPosition. EpisodeBegin lets listeners reset when
 * ML-Agents starts a new episode.
 */
using CarLogic;
using Unity.MLAgents;
using Unity.MLAgents.Actuators;
using Unity.MLAgents.Sensors;
using UnityEngine;

namespace GameServer.Sumo.ML
{
    public class SumoBotAgent : Agent, ICarInputProvider
    {
        [SerializeField] private SumoBot _bot;
        [SerializeField] private SimcadeVehicleController_ML _simcade;
        [SerializeField] private RayLayerSensor _sensor;
        [SerializeField] private SurfaceSensor _surfaceSensor;
        public float AccelerationInput { get; private set; }
        public float SteerInput { get; private set; }
        public float HandbrakeInput { get; private set; }
        public bool IsBlocked => false;
        public Vector3 CurrentWinPosition { get; private set; }
        public float IsInsideZone { get; set; }

        public void SetSurviveTriggerPosition(Vector3 pos)
        {
            CurrentWinPosition = pos;
        }

        public event System.Action EpisodeBegin;

        public override void OnEpisodeBegin()
        {
            EpisodeBegin?.Invoke();
        }

        public override void CollectObservations(VectorSensor sensor)
        {
            // The target offset is scaled by the bot's starting distance and clamped to length 1.
            // For example, with InitialDistance 40 and a target 20 units away, the observation has
            // length 0.5, and anything past 40 units reads as 1.
            var winTrigger = (CurrentWinPosition - transform.position) / _bot.InitialDistance;
            var pathDirection = _surfaceSensor.GetDirection() / 15f;
            // The zone value comes from _bot, not from this agent's own IsInsideZone property. It
            // is -1 outside the zone and closeness to the centre inside it.
            sensor.AddObservation(_bot.IsInsideZone);
            sensor.AddObservation(Vector3.ClampMagnitude(winTrigger, 1));
            sensor.AddObservation(Vector3.ClampMagnitude(pathDirection, 1));
            sensor.AddObservation(_simcade.LocalVehicleVelocity.magnitude / _simcade.Settings.MaxSpeed);
            sensor.AddObservation(transform.forward);
            sensor.AddObservation(_sensor.GetObservation());
        }

        public override void OnActionReceived(ActionBuffers actions)
        {
            var act = actions.DiscreteActions;
            // Branches 0 and 1 hold values 0..2, which shift to -1, 0 or +1. The handbrake branch
            // stays at 0 or 1.
            AccelerationInput = act[0] - 1;
            SteerInput = act[1] - 1;
            HandbrakeInput = act[2];
        }


        public override void Heuristic(in ActionBuffers actionsOut)
        {
            var act = actionsOut.DiscreteActions;
            // Casting the axis to int truncates it, so only a full press gives ±1. A partial value
            // such as 0.7 becomes 0, which maps to action 1, meaning no input.
            act[0] = (int)Input.GetAxis("Vertical") + 1;
            act[1] = (int)Input.GetAxis("Horizontal") + 1;
            act[2] = Input.GetKey(KeyCode.Space) ? 1 : 0;
        }
    }

}
