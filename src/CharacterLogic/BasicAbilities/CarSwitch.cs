/*
 * Switches the character between walking and a networked car it owns, one per character, reused
 * after the first spawn. Only the state authority spawns, reactivates or teleports the car, while
 * every instance updates IsPedestrian, the input schema and which object is visible. Each tick
 * turns Data.IsPedestrian into the matching schema and visibility, and Update repeats the
 * visibility every rendered frame.
 */
using CarLogic;
using Fusion;
using UnityEngine;

namespace CharacterLogic.BasicAbilities
{
    public class CarSwitch : Ability
    {
        [SerializeField] private Transform _pedestrianCarSpawnPoint;
        [SerializeField] private CarRoot _carPrefab;
        [SerializeField] private GameObject _pedestrian;

        public override void OnFixedUpdateNetwork()
        {
            // Requires a fresh press and the walking state, so one press switches only once.
            if (Input.CurrentInput.Actions.WasPressed(Input.PreviousInput.Actions,
                    LocalInput.ButtonIDs.SwitchToCar) && Data.IsPedestrian)
            {
                if (HasStateAuthority)
                {
                    if (Data.CurrentCar == null)
                    {
                        // The first switch spawns the car at the spawn point and records this
                        // character as its Owner, which CarRoot needs before it initialises.
                        Data.CurrentCar = Runner.Spawn(_carPrefab, _pedestrianCarSpawnPoint.position,
                            Quaternion.identity);
                        Data.CurrentCar.Owner = Character;
                    }
                    else
                    {
                        Data.CurrentCar.gameObject.SetActive(true);
                        // Velocity is reset before the teleport so the reused car does not carry
                        // its old motion to the spawn point.
                        Data.CurrentCar.NetRigidbody.ResetRigidbody();
                        Data.CurrentCar.NetRigidbody.Teleport(_pedestrianCarSpawnPoint.position, Quaternion.identity);
                    }
                }

                Data.IsPedestrian = false;
            }

            if (Input.CurrentInput.Actions.WasPressed(Input.PreviousInput.Actions,
                    LocalInput.ButtonIDs.SwitchToPedestrian) && !Data.IsPedestrian)
            {
                Data.IsPedestrian = true;
                _pedestrian.SetActive(true);
                // Four units above the exit point gives the character room to land clear of the
                // car.
                KCC.SetPosition(Data.CurrentCar.ExitPosition + Vector3.up * 4f);
            }

            if (Data.IsPedestrian)
            {
                Facade.SetPedestrianSchema();
                _pedestrian.SetActive(true);
                if (Data.CurrentCar != null)
                {
                    Data.CurrentCar.gameObject.SetActive(false);
                }
            }
            else
            {
                Facade.SetCarSchema();
                _pedestrian.SetActive(false);
                if (Data.CurrentCar != null)
                {
                    Data.CurrentCar.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Spawns a new car at the character's own position on every call by the state authority,
        /// despawning the one it had, and stores it in Data.CurrentCar.
        /// </summary>
        public void SwitchToCar()
        {
            if (HasStateAuthority)
            {
                if (Data.CurrentCar != null)
                    Runner.Despawn(Data.CurrentCar.Object);
                Data.CurrentCar = Runner.Spawn(_carPrefab, transform.position, Quaternion.identity);
                Data.CurrentCar.Owner = Character;
                Data.IsPedestrian = false;
            }

            Facade.SetCarSchema();
            _pedestrian.SetActive(false);
            if (Data.CurrentCar != null)
            {
                Data.CurrentCar.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs every rendered frame so visibility follows the networked state between ticks as
        /// well.
        /// </summary>
        private void Update()
        {
            if (Initialized)
            {
                _pedestrian.SetActive(Data.IsPedestrian);
                if (Data.CurrentCar != null)
                {
                    Data.CurrentCar.gameObject.SetActive(!Data.IsPedestrian);
                }
            }
        }
    }
}
