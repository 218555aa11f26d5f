// Stand-in for the game framework's sound component, without an audio device (written from its callers in src/).
using System;
using System.Collections.Generic;
using GameFramework;
using GameFramework.Resource;
using GameFramework.Sound;
using UnityEngine;

namespace GameFramework.Sound
{
    public sealed class PlaySoundParams : IReference
    {
        public PlaySoundParams()
        {
            Clear();
        }

        public float VolumeInSoundGroup { get; set; }

        public static PlaySoundParams Create()
        {
            return ReferencePool.Acquire<PlaySoundParams>();
        }

        public void Clear()
        {
            VolumeInSoundGroup = 1f;
        }
    }
}

namespace UnityGameFramework.Runtime
{
    [Serializable]
    public sealed class SoundGroupSetting
    {
        public string Name;
        public int AgentCount = 1;
    }

    /// <summary>
    /// PlaySound loads the clip through the resource component; once loaded it is kept as playing
    /// in its group until StopSound. A full group gives its lowest-priority sound's place to a
    /// sound of higher priority, or refuses the new one.
    /// </summary>
    public sealed class SoundComponent : GameFrameworkComponent
    {
        public sealed class PlayingSound
        {
            public int SerialId;
            public string AssetName;
            public string GroupName;
            public int Priority;
            public float Volume;
            public AudioClip Clip;
            public object UserData;
        }

        public SoundGroupSetting[] SoundGroups = new SoundGroupSetting[0];

        private readonly List<PlayingSound> mPlaying = new List<PlayingSound>();
        private readonly Dictionary<int, PlayingSound> mLoading = new Dictionary<int, PlayingSound>();
        private LoadAssetCallbacks mCallbacks;
        private int mSerialId = 0;

        public IList<PlayingSound> PlayingSounds => mPlaying.AsReadOnly();

        public int PlaySound(string soundAssetName, string soundGroupName, int priority, PlaySoundParams playSoundParams, object userData)
        {
            int serialId = ++mSerialId;
            float volume = playSoundParams == null ? 1f : playSoundParams.VolumeInSoundGroup;
            if (playSoundParams != null)
            {
                ReferencePool.Release(playSoundParams);
            }

            if (GetGroup(soundGroupName) == null)
            {
                // A missing group is only logged here; the framework raises a play-sound failure
                // event, or throws when nothing handles that event.
                Log.Error("Sound group '{0}' is not exist.", soundGroupName);
                return serialId;
            }

            ResourceComponent resource = GameEntry.Resource;
            if (resource == null)
            {
                return serialId;
            }

            if (mCallbacks == null)
            {
                mCallbacks = new LoadAssetCallbacks(OnLoadSuccess, OnLoadFailure);
            }

            PlayingSound sound = new PlayingSound { SerialId = serialId, AssetName = soundAssetName, GroupName = soundGroupName, Priority = priority, Volume = volume, UserData = userData };
            mLoading.Add(serialId, sound);
            resource.LoadAsset(soundAssetName, typeof(AudioClip), priority, mCallbacks, sound);
            return serialId;
        }

        public bool StopSound(int serialId)
        {
            return mLoading.Remove(serialId) || mPlaying.RemoveAll(s => s.SerialId == serialId) > 0;
        }

        private SoundGroupSetting GetGroup(string soundGroupName)
        {
            return Array.Find(SoundGroups, g => g != null && g.Name == soundGroupName);
        }

        private void OnLoadSuccess(string assetName, object asset, float duration, object userData)
        {
            PlayingSound sound = (PlayingSound)userData;
            if (!mLoading.Remove(sound.SerialId))
            {
                return;
            }

            sound.Clip = (AudioClip)asset;
            List<PlayingSound> inGroup = mPlaying.FindAll(s => s.GroupName == sound.GroupName);
            if (inGroup.Count >= Math.Max(1, GetGroup(sound.GroupName).AgentCount))
            {
                PlayingSound lowest = inGroup[0];
                foreach (PlayingSound playing in inGroup)
                {
                    if (playing.Priority < lowest.Priority)
                    {
                        lowest = playing;
                    }
                }

                // An equal-priority sound is always refused here; the framework's sound group
                // replaces the oldest equal-priority sound unless the group is set to avoid that.
                if (lowest.Priority >= sound.Priority)
                {
                    Log.Warning("Sound group '{0}' has no free agent for '{1}'.", sound.GroupName, assetName);
                    return;
                }

                mPlaying.Remove(lowest);
            }

            mPlaying.Add(sound);
        }

        private void OnLoadFailure(string assetName, LoadResourceStatus status, string errorMessage, object userData)
        {
            if (mLoading.Remove(((PlayingSound)userData).SerialId))
            {
                Log.Warning("Play sound '{0}' failure ({1}): {2}", assetName, status, errorMessage);
            }
        }
    }
}
