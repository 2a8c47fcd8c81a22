/*
 * Wraps the static AudioController behind one scene singleton, which Awake sets up through
 * Utility.InitializeSingleton. Most play, mute and volume calls do nothing while enableAudio is
 * false, and they return early on a null or empty id. ChangePitch and PauseAllAudio ignore
 * enableAudio. OnEnable applies the saved music volume from the UI data manager only once per run,
 * because the flag that guards it is static and survives new instances and scene loads.
 */
using UnityEngine;
using torrelio.ui.mazemilitia;

namespace Ixnenor.MazeMilitia.Gameplaycode
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Set by Awake; OnEnable reads it, so Awake must run first on the same object.
        /// </summary>
        public static AudioManager Instance;
        /// <summary>
        /// This bool checks whether the volume was intitialized once or not. Used to avoid initialization between multiple sessions.
        /// </summary>
        private static bool _intializedOnce = false;

        public bool enableAudio = true; // used to disable playing audio

        #region AudioManagerFunctions
        /// <summary>
        /// Skips the call when this id is already playing, so repeated requests do not restart the
        /// track; PlayMusicThoughPlaying is the variant that always calls PlayMusic.
        /// </summary>
        public void PlayMusic(string audioId)
        {
            if (enableAudio)
            {
                if (string.IsNullOrEmpty(audioId))
                {
                    return;
                }
                if (!AudioController.IsPlaying(audioId))
                {
                    AudioController.PlayMusic(audioId);
                }
            }
        }

        public void PlayMusicThoughPlaying(string audioId)
        {
            if (enableAudio)
            {
                if (string.IsNullOrEmpty(audioId))
                {
                    return;
                }
                AudioController.PlayMusic(audioId);
            }
        }

        /// <summary>
        /// spatialBlend is written onto the shared audio item for this id before playing, so the
        /// value stays on that item for later plays too; the default 100 is passed through
        /// unchanged. With a parentObj the sound is played on that transform.
        /// </summary>
        public void PlaySFX(string audioId, Transform parentObj = null,float spatialBlend = 100)
        {
            if (enableAudio)
            {
                if (string.IsNullOrEmpty(audioId))
                {
                    return;
                }

				AudioController.GetAudioItem(audioId).spatialBlend = spatialBlend;
                if (parentObj != null)
                {
                    AudioController.Play(audioId, parentObj);
                }
                else
                {
                    AudioController.Play(audioId);
                }
            }
        }

        /// <summary>
        /// Sets the pitch on the primary audio source of the item's audio object, and runs even
        /// when enableAudio is false.
        /// </summary>
        public void ChangePitch(string audioId, float value)
        {
            if (string.IsNullOrEmpty(audioId))
            {
                return;
            }
            AudioController.GetAudioItem(audioId).audioObject.primaryAudioSource.pitch = value;
        }

        /// <summary>
        /// Same as PlaySFX, except that nothing happens while the id is already playing, not even
        /// the spatialBlend write.
        /// </summary>
        public void PlaySFXIfNotPlaying(string audioId, Transform parentObj = null,float spatialBlend = 100)
        {
            if (enableAudio)
            {
                if (string.IsNullOrEmpty(audioId))
                {
                    return;
                }
                if (!AudioController.IsPlaying(audioId))
                {
					AudioController.GetAudioItem(audioId).spatialBlend = spatialBlend;
                    if (parentObj != null)
                    {
                        AudioController.Play(audioId, parentObj);
                    }
                    else
                    {
                        AudioController.Play(audioId);
                    }
                }
            }
        }

        public void MuteCategory(string categoryName, bool isMuteOff)
        {
            if (enableAudio)
            {
                if (string.IsNullOrEmpty(categoryName))
                {
                    return;
                }
                //If the category of mutted have to unmuted assigning 1 for unmuting
                AudioController.SetCategoryVolume(categoryName, isMuteOff ? 1 : 0);
            }
        }

        public void PauseAllAudio(bool pause)
        {
            if (pause)
            {
                AudioController.PauseAll(0);
            }
            else
            {
                AudioController.UnpauseAll(0);
            }
        }
        /// <summary>
        /// Set the volume of the particular category
        /// </summary>
        public void SetCategoryVolume(string categoryName, float volume)
        {
            if (enableAudio)
            {
                if (string.IsNullOrEmpty(categoryName))
                {
                    return;
                }
                AudioController.SetCategoryVolume(categoryName, volume);
            }
        }

        /// <summary>
        /// Returns true when audio is disabled or the id is not playing; otherwise returns whatever
        /// AudioController.Stop reports.
        /// </summary>
        public bool StopAudio(string audioId)
        {
            if (enableAudio)
            {
                if (AudioController.IsPlaying(audioId))
                {
                    return AudioController.Stop(audioId);
                }
            }
            return true;
        }
        #endregion

        #region UnityCallbackFunctions
        void Awake()
        {
            Utility.InitializeSingleton<AudioManager>(ref Instance, this, true);
        }
        void OnEnable()
        {
            if(!_intializedOnce)
            {
                // The stored music setting is divided by 10 here, so a stored 7 becomes a category
                // volume of 0.7.
                Instance.SetCategoryVolume("Music", torrelio.ui.mazemilitia.DataManager.Instance.Gamedata.gameSettings.musicVolume / 10f);
                _intializedOnce = true;
            }
        }

        #endregion
    }
}
