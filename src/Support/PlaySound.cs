namespace Support
{
    using System.Media;

    public static class PlaySound
    {
        /// <summary>
        /// Plays the alert sound; the argument is kept from the callers and selects nothing.
        /// </summary>
        public static void PlaySoundA(int sound)
        {
            SystemSounds.Exclamation.Play();
        }
    }
}
