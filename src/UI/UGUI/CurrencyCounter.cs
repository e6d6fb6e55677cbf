/*
 * Animates a Text label that counts from its shown integer toward a target over unscaled time.
 * Each time the shown number changes, it fires the "change" animator trigger and plays a random
 * counter sound. SetValue fixes the start, target and end time and enables the component, Update
 * interpolates every frame, and OnDisable snaps the label to the target.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.UGUI
{
    public class CurrencyCounter : MonoBehaviour
    {
        public Text label;
        public Animator anim;
        public AudioSource soundSource;
        public AudioClip[] counterSounds;

        private int _current;
        private int _target;
        private int _start;
        private int _lastValue;
        private float _startTime;
        private float _endTime;
        private bool inited;

        public int target
        {
            get { return _target; }
        }

        void Update()
        {
            // Zero duration (end equals start, as when the value does not change) gives t = 1, so
            // the target shows at once without dividing by zero.
            float t = _endTime > _startTime
                ? Mathf.Clamp01((Time.unscaledTime - _startTime) / (_endTime - _startTime))
                : 1f;
            // The cast truncates toward zero: going from 100 to 150, t = 0.5 shows 125.
            _current = (int)(t * (_target - _start)) + _start;

            label.text = _current.ToString();
            if (_current != _lastValue)
            {
                _lastValue = _current;
                if (anim != null)
                    anim.SetTrigger("change");
                if (soundSource != null && counterSounds != null && counterSounds.Length > 0)
                {
                    soundSource.PlayOneShot(counterSounds[Random.Range(0, counterSounds.Length)]);
                }
            }
        }

        private void OnDisable()
        {
            if (_current != _target)
            {
                _current = _target;
                label.text = _current.ToString();
            }
            enabled = false;
        }

        public void SetValue(int value, bool instant = false)
        {
            // Only the first call shows its value straight away, so the first balance does not
            // count up from zero.
            if (!inited)
            {
                inited = true;
                _current = value;
                label.text = _current.ToString();
            }
            _target = value;
            // Starting from the shown value lets a new target set mid-animation carry on without a
            // jump; copying it to _lastValue stops Update from firing a change for the number
            // already shown.
            _start = _current;
            _lastValue = _current;
            if (instant)
            {
                _current = _target;
                label.text = _current.ToString();
                enabled = false;
                return;
            }
            _startTime = Time.unscaledTime;
            int dif = Mathf.Abs(_current - _target);
            // Small changes take dif / 20 seconds, so 10 gives 0.5 s. Larger ones take 1 to 2 s:
            // 120 gives 1 + 100/200 = 1.5 s, and anything from 220 up gives 2 s.
            if (dif <= 20)
            {
                _endTime = _startTime + dif / 20f;
            }
            else
            {
                _endTime = _startTime + 1 + Mathf.Clamp01((dif - 20) / 200f);
            }
            enabled = true;
        }
    }
}
