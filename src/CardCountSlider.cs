/*
 * Animates a counter from a start value to a target value over unscaled time. It fills an image in
 * proportion and writes "value/max" into a label. SetCounter stores the range and starts the run,
 * and Play restarts it with the stored values. Update redraws every frame and disables the
 * component once the end time passes. Each time the shown integer changes, it fires the Animator's
 * "change" trigger and plays one random counter clip.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class CardCountSlider : MonoBehaviour {

    [SerializeField]
    public Image progressSprite;
    [SerializeField]
    public Text progressLabel;
    
    [SerializeField]
    protected AudioSource soundSource;

    [SerializeField]
    protected AudioClip[] counterSounds;

    private int _max;
    private int _start;
    private int _target;
    private int _lastValue;

    private float _startTime;
    private float _endTime;
    private float _animTime;

    private Animator _anim;

    [UsedImplicitly]
    void Awake()
    {
        _anim = GetComponent<Animator>();
    }

    [UsedImplicitly]
    void Update()
    {
        UpdateGraphic();

        if (Time.unscaledTime >= _endTime)
        {
            enabled = false;
        }
    }

    public void SetCounter(int max, int start, int target, float animTime =1.5f)
    {
        _max = max;
        _start = start;
        _lastValue = _start;
        _target = target;
        _animTime = animTime;

        // Update runs only while there is a difference to animate, so equal start and target just
        // draw once.
        enabled = _start != target;

        _startTime = Time.unscaledTime;
        _endTime = _startTime + animTime;

        UpdateGraphic();
    }

    public void Play()
    {
        enabled = _start != _target;

        _startTime = Time.unscaledTime;
        _endTime = _startTime + _animTime;

        UpdateGraphic();
    }

    void UpdateGraphic()
    {
 
        // Progress is 0 to 1 over the run: halfway through a 1.5 s run gives 0.5.
        var temp = Mathf.Clamp01((Time.unscaledTime - _startTime) / (_endTime - _startTime));

        // The cast truncates, so start 2, target 7 at progress 0.5 gives (int)2.5 + 2 = 4.
        var value = (int)(temp * (_target - _start)) + _start;
        // The fill uses the untruncated progress, so the bar moves smoothly while the label steps
        // in whole numbers.
        progressSprite.fillAmount = ((float)_start / _max) + temp * (_target - _start) / _max;
        progressLabel.text = value + "/" + _max;

        if (value != _lastValue)
        {
            _lastValue = value;
            if (_anim != null)
            {
                _anim.SetTrigger("change");
            }

            if (soundSource != null && counterSounds != null && counterSounds.Length > 0)
            {
                soundSource.PlayOneShot(counterSounds[Random.Range(0, counterSounds.Length)]);
            }
        }
    }
}
