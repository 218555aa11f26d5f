using GameFramework.Sound;

namespace Callanor
{
    public static class SoundExtension
    {
        /// <summary>
        /// Sound group of the UI sounds, one of the scene's sound groups.
        /// </summary>
        public const string UISoundGroupName = "UISound";

        public static int PlayUISfx(string sfx, int priority, float volume, object userData)
        {
            PlaySoundParams playSoundParams = PlaySoundParams.Create();
            playSoundParams.VolumeInSoundGroup = volume;
            return Game.Sound.PlaySound(AssetUtility.GetMusicAsset(sfx), UISoundGroupName, priority, playSoundParams, userData);
        }
    }
}
