/*
 * Shows a seconds count on a TextMesh as minutes and zero-padded seconds, and each time it is
 * enabled turns the object 180 degrees about Y for a local user on Team1.
 */
using Core;
using UnityEngine;

namespace Assets.Scripts.RensaNor.Animation {
    public class SpawnTimerValueSetter : MonoBehaviour {

        [SerializeField]
        public TextMesh textMesh;

        private string oneDigitSecondsSeparator = " : 0";
        private string twoDigitSecondsSeparator = " : ";

        protected void Awake() {
            textMesh.text = string.Empty;
        }

        protected void OnEnable() {
            var localUser = Core.Client.Game.Data.Users.GetCurrent();

            if (localUser.InGameUserModel.Team == Team.Team1) {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
        }

        public void SetTimerValue(int value) {
            if (value < 0) value = 0;

            // For example 65 gives minutes 1 and seconds 5, so the separator with the trailing
            // zero yields "1 : 05"; negative input shows "0 : 00".
            int minutes = value / 60;
            int seconds = value % 60;

            if (seconds < 10) {
                textMesh.text = minutes + oneDigitSecondsSeparator + seconds;
            } else {
                textMesh.text = minutes + twoDigitSecondsSeparator + seconds;
            }
        }
    }
}
