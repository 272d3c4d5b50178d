/*
 * On initialisation, switches the character into its car and puts the UI into race mode.
 */
namespace CharacterLogic
{
    public class RaceModeAbility : BasicAbilities.Ability
    {
        protected override void OnInitialized()
        {
            FindAbility<BasicAbilities.CarSwitch>().SwitchToCar();
            Facade.SetRaceMode();
        }
    }
}
