/*
 * Keeps a most-recently-used list of emoticone ids, capped at the count given to the constructor,
 * and stores it in PlayerPrefs as a JSON list of strings. SetLastEmoticone moves an id to the
 * front and trims the tail. SaveLatestEmoticones writes the list out. RestoreLatestEmoticones
 * rebuilds it from the stored value after dropping duplicates and ids missing from
 * PlayFabEmoticonesCtrl.emoticones. Both save and restore top up short lists with ids from
 * PlayFabEmoticonesCtrl.GetDefaultEmoticones.
 */
using System.Collections.Generic;
using System.Linq;
using SolleTia.BackEnd;
using UnityEngine;
using PlayFab.Json;

namespace Assets.Scripts.UI.Chat
{
    public class LastEmoticonesController
    {
        private readonly LinkedList<string> _lastEmoticones = new LinkedList<string>();
        private int emoticonesShowCount;
        const string PREF_KEY_LAST_EMOTICONES = "lastEmoticones";

        public LastEmoticonesController(int emoticonesShowCount)
        {
            this.emoticonesShowCount = emoticonesShowCount;
        }

        public LinkedList<string> LastEmoticones
        {
            get { return _lastEmoticones; }
        }

        /// <summary>
        /// With a cap of 4 and [a,b,c,d], SetLastEmoticone(c) gives [c,a,b,d] and
        /// SetLastEmoticone(e) gives [e,a,b,c]; a cap of 0 leaves the list empty.
        /// </summary>
        public void SetLastEmoticone(string id)
        {
            if (LastEmoticones.Contains(id))
            {
                LastEmoticones.Remove(id);
                LastEmoticones.AddFirst(id);
            }
            else
            {
                LastEmoticones.AddFirst(id);
            }

            while (LastEmoticones.Count > emoticonesShowCount)
                LastEmoticones.RemoveLast();
        }

        public void RestoreLatestEmoticones()
        {
            var lastEmoticones = PlayerPrefs.GetString(PREF_KEY_LAST_EMOTICONES, string.Empty);
            var emoticonesIds = new List<string>();

            if (!string.IsNullOrEmpty(lastEmoticones))
                emoticonesIds = JsonWrapper.DeserializeObject<List<string>>(lastEmoticones);

            // Keeps only the first occurrence of each id. The j-- and i-- steps make sure the
            // element that shifts into a removed slot is checked too.
            for (var i = 0; i < emoticonesIds.Count; i++)
            {
                for (var j = i + 1; j < emoticonesIds.Count; j++)
                {
                    if (emoticonesIds[i] == emoticonesIds[j])
                    {
                        emoticonesIds.RemoveAt(j);
                        j--;
                    }
                }

                // Ids no longer in the loaded emoticone set are dropped, so stale saved ids never
                // become buttons.
                if (!ValidateEmoticone(emoticonesIds[i]))
                {
                    emoticonesIds.RemoveAt(i);
                    i--;
                }
            }

            AddDefaultEmoticonesIfNotEnoughToShow(emoticonesIds);
            LastEmoticones.Clear();
            // Defaults can push the list past the cap, so only the first emoticonesShowCount ids
            // are kept.
            for (var i = 0; i < emoticonesShowCount && i < emoticonesIds.Count; i++)
            {
                LastEmoticones.AddLast(emoticonesIds[i]);
            }
        }

        public void SaveLatestEmoticones()
        {
            var emoticonesIds = new List<string>();
            foreach (string id in LastEmoticones)
                emoticonesIds.Add(id);

            // Padding applies only to the copy being saved; the in-memory list keeps its own
            // length.
            AddDefaultEmoticonesIfNotEnoughToShow(emoticonesIds);
            var emoticonesString = JsonWrapper.SerializeObject(emoticonesIds);

            PlayerPrefs.SetString(PREF_KEY_LAST_EMOTICONES, emoticonesString);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Appends default ids that are not already present, in the defaults' order, until the cap
        /// is reached or the defaults run out; with a cap of 4, [x] and defaults [x,y,z,w,v] become
        /// [x,y,z,w].
        /// </summary>
        private void AddDefaultEmoticonesIfNotEnoughToShow(List<string> emoticonesIds)
        {
            if (emoticonesIds.Count < emoticonesShowCount)
            {
                foreach (string id in PlayFabEmoticonesCtrl.GetDefaultEmoticones())
                {
                    if (emoticonesIds.Contains(id))
                        continue;
                    emoticonesIds.Add(id);
                    if (emoticonesIds.Count >= emoticonesShowCount)
                        break;
                }
            }
        }

        private bool ValidateEmoticone(string id)
        {
            return PlayFabEmoticonesCtrl.emoticones.Contains(id);
        }
    }
}
