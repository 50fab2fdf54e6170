/*
 * Plays bonus-menu music and voice clips from Resources, loading each clip by joining the current
 * Path folder with an entry's file name. One shared component is reached through Instance, which
 * finds or creates the scene object that carries it. Callers set the folder with the ChangePathFor
 * methods and load a track list with AddNewAudio. They then play by index, entry, title, file
 * name, next, previous or at random. PlayedIndex is the shared position that the play calls
 * update, and the actual playback is delegated to AudioSystem.
 */
namespace Scene.BonusMenu
{
    using System.Collections.Generic;
    using UnityEngine;
    using System;

    public class BonusAudioManager : MonoBehaviour
    {
        private static BonusAudioManager _bonusAudioManager;

        private const string DEFAULT_BGM_NAME = "CORP-BD-BGM011-TITLE";

        private AudioSystem _audioSystem;
        private List<IAudio> _iAudio; 

        /// <summary>
        /// Looks up the scene object named "Bonus Sound", instantiating the prefab from Resources
        /// when none exists, and caches its component in a static field. Unity compares a destroyed
        /// component as equal to null, so a destroyed instance is looked up or created again on the
        /// next read.
        /// </summary>
        public static BonusAudioManager Instance
        {
            get
            {
                if (_bonusAudioManager == null)
                {
                    GameObject go;
                    if ((go = GameObject.Find("Bonus Sound")) == null)
                    {
                        go = (GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Bonus Sound")) as GameObject);
                    }

                    _bonusAudioManager = go.GetComponent<BonusAudioManager>();
                }
                
                return _bonusAudioManager;
            }
        }

        public string Path { get; set; }

        private AudioSystem AudioSystemInstance
        {
            get
            { 
                if (this._audioSystem == null)
                {
                    this._audioSystem = AudioSystem.Instance();
                }
                return this._audioSystem;
            }
        }

        private List<IAudio> AudioData
        {
            get
            {
                if (this._iAudio == null)
                {
                    this._iAudio = new List<IAudio>();
                }

                return this._iAudio;
            }

            set
            {
                this._iAudio = value;
            }
        }

        public bool IsPlayingBGM
        {
            get
            {
                return AudioSystemInstance.IsPlayingBgm();
            }
        }

        public bool IsPlayingVoice
        {
            get
            {
                return AudioSystemInstance.IsPlayingVoice();
            }
        }

        public int GetAudioCount
        {
            get
            {
                return this.AudioData.Count;
            }
        }

        private int _playedIndex;

        private int PlayedIndex
        {
            get 
            {            
                return _playedIndex;
            }
            set
            {
                // Wraps by one step only: a value equal to the count becomes 0, -1 becomes
                // count-1, and any other value is stored unchanged. With 5 entries, NextPlay from
                // 4 sets 5, which is stored as 0; PreviousPlay from 0 sets -1, which is stored as
                // 4.
                _playedIndex = (value == GetAudioCount) ? 0 : ((value == -1) ? (GetAudioCount - 1) : value);
            }
        }

        public string GetPlayingAudioTitle
        {
            get
            {
                return this.AudioData[this.PlayedIndex].Title;
            }
        }

        /// <summary>
        /// Replaces the list contents with the given entries in order; the played index keeps its
        /// old value.
        /// </summary>
        public void AddNewAudio(IAudio[] audio)
        {
            this.AudioData.Clear();
            this.AudioData.AddRange(audio);
        }

        public void PlayDefaultBGM()
        {
            // Loads the default track from the current Path folder and passes true to PlayBgm,
            // where the indexed Play passes false.
            AudioSystemInstance.PlayBgm(Resources.Load<AudioClip>(this.Path + "/" + DEFAULT_BGM_NAME), true);
        }

        public void Play()
        {
            this.Play(this.PlayedIndex);
        }

        public void PlayVoice()
        {
            this.PlayVoice(this.PlayedIndex);
        }

        public void Play(IAudio audio)
        {
            // IndexOf and FindIndex give -1 when nothing matches, and Play(int) clamps that to 0,
            // so the first entry plays.
            this.Play(this.AudioData.IndexOf(audio));
        }

        public void PlayByTitle(string title)
        {
            this.Play(this.AudioData.FindIndex(data => data.Title == title));
        }

        public void PlayByFileName(string fileName)
        {
            this.Play(this.AudioData.FindIndex(data => data.FileName == fileName));
        }

        public void NextPlay()
        {
            this.PlayedIndex++;
            this.Play(this.PlayedIndex);
        }

        public void NextPlayVoice()
        {
            this.PlayedIndex++;
            this.PlayVoice(this.PlayedIndex);
        }

        public void PreviousPlay()
        {
            this.PlayedIndex--;
            this.Play(this.PlayedIndex);
        }

        public void PreviousPlayVoice()
        {
            this.PlayedIndex--;
            this.PlayVoice(this.PlayedIndex);
        }

        /// <summary>
        /// With more than two entries, draws random indices until one differs from both the played
        /// index and the index after it. When the played index is the last one, the second
        /// exclusion lies outside the range, so only the current entry is excluded. With exactly
        /// two entries it switches to the other one; with one or none it asks for index 0.
        /// </summary>
        public void PlayRandom()
        {
            int playIndex = 0;
            if (this.GetAudioCount > 2)
            {
                do
                {
                    playIndex = UnityEngine.Random.Range(0, GetAudioCount);

                } while (playIndex == this.PlayedIndex || playIndex == this.PlayedIndex + 1);
            }
            else if (this.GetAudioCount == 2)
            {
                playIndex = this.PlayedIndex == 0 ? 1 : 0;
            }
            this.Play(playIndex);
        }

        public void PlayVoiceRandom()
        {
            int playIndex = 0;
            if (this.GetAudioCount > 2)
            {                
                do
                {
                    playIndex = UnityEngine.Random.Range(0, GetAudioCount);

                } while (playIndex == this.PlayedIndex || playIndex == this.PlayedIndex + 1);
            }
            else if (this.GetAudioCount == 2)
            {
                playIndex = this.PlayedIndex == 0 ? 1 : 0;
            }
            this.PlayVoice(playIndex);
        }

        /// <summary>
        /// Unused assets are released first. The request is clamped into 0..count-1 before it is
        /// stored, so an out-of-range index plays the nearest end. The list must not be empty,
        /// because the stored index is then used to read an entry.
        /// </summary>
        public void Play(int index)
        {
            Resources.UnloadUnusedAssets();

            this.PlayedIndex = Mathf.Clamp(index, 0, this.GetAudioCount-1);
            AudioSystemInstance.PlayBgm(Resources.Load<AudioClip>(this.Path + "/" +  this.AudioData[this.PlayedIndex].FileName), false);
        }

        public void PlayVoice(int index)
        {
            Resources.UnloadUnusedAssets();

            this.PlayedIndex = Mathf.Clamp(index, 0, this.GetAudioCount - 1);
            AudioSystemInstance.PlayVoice(Resources.Load<AudioClip>(this.Path + "/" +  this.AudioData[this.PlayedIndex].FileName));
        }

        public void StopBGM()
        {
            AudioSystemInstance.StopBgm();
        }

        public void ClearAudio()
        {
            this.AudioData.Clear();
            this.StopBGM();
        }
        
        public void PlayVoice(string soundFile)
        {
            // A file name missing from the list gives -1, which the PlayedIndex setter turns into
            // the last index, so the last entry plays.
            this.PlayedIndex = this.AudioData.FindIndex(a => a.FileName == soundFile);
            PlayVoice(this.PlayedIndex);
        }

        public void PlayThisVoice(string soundFile)
        {
            // Bypasses the list and PlayedIndex and loads the named file directly from the current
            // Path.
            AudioSystemInstance.PlayVoice(Resources.Load<AudioClip>(this.Path + "/" + soundFile));
        }

        public void StopVoice()
        {
            AudioSystemInstance.StopVoice();
        }

        public float VoiceTime
        {
            get
            {
                return AudioSystemInstance.getVoicePlayTime();
            }
        }

        public void SY_X()
        {
            AudioSystemInstance.PlaySystem(AudioSystem.SystemClip.kCancel);
        }

        public void SY_Others()
        {
            AudioSystemInstance.PlaySystem(AudioSystem.SystemClip.kDecide);
        }

        public void SY_LR()
        {
            AudioSystemInstance.PlaySystem(AudioSystem.SystemClip.kCursor);
        }

        /// <summary>
        /// These path setters write to the shared Instance rather than to this component.
        /// </summary>
        public void ChangePathForBGM()
        {
            BonusAudioManager.Instance.Path = "Audio/BGM";
        }

        public void ChangePathForCastMessage()
        {
            BonusAudioManager.Instance.Path = "Audio/Voice/CastMessage";
        }

        public void ChangePathForVoice()
        {
            BonusAudioManager.Instance.Path = "Audio/Voice";
        }

        /// <summary>
        /// Every instance starts on the BGM folder, the same value ChangePathForBGM sets.
        /// </summary>
        private void Awake()
        {
            this.Path = "Audio/BGM";
        }
    }
}
