/*
 * Keeps a list of audio entries in step with the rows of the base list UI, so the selection index
 * the base class reports can index the data directly. Create copies the input and hands the titles
 * to the base list in the same order. Moving, appending and removing each change the data list
 * alongside the base call. The selected-entry getters read through the base selection index.
 */
namespace Scene.BonusMenu
{
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using System;
    
    public class AudioListManager : ListManager
    {
        // DON'T CHANGE THIS VARIABLE NAME
        // IF YOU DO, PLEASE CHANGE "BonusList.AudioListManager.SetContent" LUA FUNCTION
        private List<IAudio> _iAudio;

        public AudioListManager(Transform list, Transform scrollbar, Transform item)
        {
            this.ListBox = list;
            this.ScrollBar = scrollbar;
            this.Item = item;
        }

        /// <summary>
        /// Never returns null: if the field is null, including after null is assigned, an empty
        /// list is created and kept.
        /// </summary>
        private List<IAudio> AudioData
        {
            get
            {
                if (_iAudio == null)
                {
                    _iAudio = new List<IAudio>();
                }

                return _iAudio;
            }

            set
            {
                _iAudio = value;
            }
        }

        public int SelectedAudioDataIndex
        {
            get
            {
                return base.SelectedContentTextIndex;
            }
        }

        /// <summary>
        /// The selected-entry getters index with the base selection index, so they expect a
        /// non-empty list and a selection inside its range.
        /// </summary>
        public IAudio GetSelectedAudio
        {
            get
            {
                return this.AudioData[this.SelectedAudioDataIndex];
            }
        }

        public string GetSelectedAudioTitle
        {
            get
            {
                return this.AudioData[this.SelectedAudioDataIndex].Title;
            }
        }

        public string GetSelectedAudioFileName
        {
            get
            {
                return this.AudioData[this.SelectedAudioDataIndex].FileName;
            }
        }

        public bool GetIsUnknownSelectedAudio
        {
            get
            {
                return this.AudioData[this.SelectedAudioDataIndex].IsUnknown;
            }
        }

        /// <summary>
        /// Locked entries are skipped, the rest keep their list order, and a new array is built on
        /// each read.
        /// </summary>
        public string[] GetAvailableFileNames
        {
            get
            {
                return this.AudioData.Where(d => !d.IsUnknown).Select(d => d.FileName).ToArray();
            }
        }

        public IAudio[] GetAvailableAudio
        {
            get
            {
                return this.AudioData.Where(d => !d.IsUnknown).ToArray();
            }
        }

        public void Create(IAudio[] audioData)
        {
            // in order to avoid referencing the same object!
            this.AudioData = audioData.ToList(); 
            base.Create(this.AudioData.Select((IAudio data) => data.Title).ToArray<string>());
        }

        public override void MoveNextSelectedItem()
        { 
            this.MoveSelection(() =>
            {
                base.MoveNextSelectedItem();
            });
        }

        public override void MovePreviousSelectedItem()
        {
            this.MoveSelection(() =>
            {
                base.MovePreviousSelectedItem();
            });
        }

        /// <summary>
        /// Captures the selected entry, lets the base move the selection, then swaps the entries at
        /// the old and new indices so the captured entry ends up at the new selection. Example:
        /// [A,B,C] with 0 selected; moving next selects 1, the list becomes [B,A,C], and the
        /// selection still points at A. If the selection does not change, both indices match and
        /// the swap does nothing.
        /// </summary>
        private void MoveSelection(Action nextPrevious)
        {
            int      currentIndex = this.SelectedAudioDataIndex;
            IAudio currentData = this.AudioData[currentIndex];

            nextPrevious();

            int      selectedIndex = this.SelectedAudioDataIndex;
            IAudio selectedData = this.AudioData[selectedIndex];

            this.AudioData[currentIndex]  = selectedData;
            this.AudioData[selectedIndex] = currentData;
        }

        public void AppendChild(Transform newChild, IAudio audioData)
        {
            base.AppendChild(newChild);
            // The new entry takes index 0, and every existing entry shifts up by one.
            AudioData.Insert(0, audioData);
        }

        public override void RemoveSelectedItem()
        {
            // The index is read before the base removal runs, so the entry removed is the one
            // selected on entry.
            this.AudioData.RemoveAt(this.SelectedAudioDataIndex);
            base.RemoveSelectedItem();
        }

        public override void RemoveAllItems()
        { 
            this.AudioData.Clear();
            base.RemoveAllItems();
        }
    }
}
