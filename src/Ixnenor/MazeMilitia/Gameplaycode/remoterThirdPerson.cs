namespace Ixnenor.MazeMilitia.Gameplaycode
{
    /// <summary>
    /// The remote C4 in the third-person character's hands. It places bombs as the first-person
    /// remoter does and shares them with it; as the detonator button is wired only to the
    /// first-person remoter, the local player's third-person remoter listens to the button
    /// itself. Bombs are detonated once: whichever remoter fires first empties both lists.
    /// </summary>
    public class remoterThirdPerson : remoter
    {
        private WeaponsInputTrigger _inputTrigger;

        private void Start()
        {
            if (player != null && player.inputTrigger != null && HasAuthority() && !player.IsAI)
            {
                _inputTrigger = player.inputTrigger;
                _inputTrigger.remoterFire += fire;
            }
        }

        private void OnDestroy()
        {
            if (_inputTrigger != null)
            {
                _inputTrigger.remoterFire -= fire;
                _inputTrigger = null;
            }
        }
    }
}
