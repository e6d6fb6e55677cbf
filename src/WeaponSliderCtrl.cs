/*
 * An animated stat slider with a thumb label and min/max labels. SetValue sets the range and a
 * target, Update eases the current value toward the target with SmoothDamp, and SetValueImpl
 * writes the label, slider value and fill. When the range changes, the current value keeps its
 * percent within the new range. A red slider sizes its areas from its base slider's target
 * percent. It then shows one minus its own percent divided by the base slider's current percent.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSliderCtrl : MonoBehaviour {
    /// <summary>
    /// Shows at most one decimal: 12.34 gives "12.3" and 5 gives "5".
    /// </summary>
    protected const string NUMBER_FORMAT = "##0.#";

    [SerializeField]
    protected float edgeValue = 0.1f;
    public bool useEdgeValue { get; set; }

    public bool isRedSlider = false;
    public RectTransform redSliderHandleAreaTransform = null;
    public RectTransform redSliderTransform = null;
    public WeaponSliderCtrl baseSlider = null;

    [SerializeField]
    protected Slider slider;

    [SerializeField]
    protected Image filledImage;

    [SerializeField]
    protected GameObject thumb;

    [SerializeField]
    protected Text thumbLabel;

    [SerializeField]
    protected Text minLabel;
    
    [SerializeField]
    protected Text maxLabel;

    [SerializeField]
    public float animSpeed = 0.33f;

    private float _minValue = 0;
    private float _currentValue = 1;
    private float _targetValue = 1;
    private float _maxValue = 1;

    private float _velocity;
    private float percent = 0;
    private float fillAreaSaveWidth = 0f;
    private float mySaveWidth = 0f;
    private bool initilized = false;

    public float CurrentValue {
        get { return _currentValue; }
        set { SetValueImpl(value); }
    }

    public float TargetValue { get { return _targetValue; } }

    public float CurrentPercent { get { return percent; } }

    public bool ShowMinMax {
        set {
            if (minLabel)
                minLabel.enabled = value;
            if (maxLabel)
                maxLabel.enabled = value;
        }
    }

    public bool ShowThumb { 
        get { return thumb.activeSelf; }
        set { thumb.SetActive(value); } 
    }

    public bool Show { 
        get { return slider != null && slider.gameObject.activeSelf; }
        set {
            if (slider != null) {
                slider.gameObject.SetActive(value);
                thumb.gameObject.SetActive(value);
            }
        }
    }

    public void SetValue(float value, float minValue, float maxValue) {
        // SetValue can be called before Unity runs Start, so the stored widths are set here first.
        if (initilized == false)
            Start();

        if (isRedSlider) {
            // Red slider areas scale with the base target percent: a base at 0.5 gives 338 × 0.5 =
            // 169 for the handle area.
            var fillAreaNewWidth = fillAreaSaveWidth * baseSlider.PercentOf(baseSlider.TargetValue);
            redSliderHandleAreaTransform.sizeDelta = new Vector2(fillAreaNewWidth, redSliderHandleAreaTransform.rect.height);
            
            fillAreaNewWidth = mySaveWidth * baseSlider.PercentOf(baseSlider.TargetValue);
            redSliderTransform.sizeDelta = new Vector2(fillAreaNewWidth, redSliderTransform.rect.height);
        }

        SetMinMaxValue(minValue, maxValue);
        
        // Only the target changes here; Update then animates toward it from the rescaled current
        // value.
        _targetValue = value;
    }

    [UsedImplicitly]
    void Update() {
        if (_currentValue != _targetValue) {
            // animSpeed is the SmoothDamp smoothing time, and _velocity carries between frames.
            SetValueImpl(Mathf.SmoothDamp(_currentValue, _targetValue, ref _velocity, animSpeed));
        }
    }

    [UsedImplicitly]
    void Start() {
        fillAreaSaveWidth = 338f; 
        mySaveWidth = 358f; 
        initilized = true;
    }

    private float PercentOf(float value) {
        var p = Mathf.Abs((value - _minValue) / (_maxValue - _minValue));
        if (useEdgeValue) {
            // Maps the percent into the band between the edges: with edgeValue 0.1, 0 gives 0.1,
            // 0.5 stays 0.5 and 1 gives 0.9.
            p = edgeValue + (1f - edgeValue * 2f) * p;
        }
        return p;
    }

    void SetValueImpl(float value) {
        _currentValue = value;
        thumbLabel.text = value.ToString(NUMBER_FORMAT);

        percent = PercentOf(value);
        if (isRedSlider) {
            // Example: own percent 0.3 with a base at 0.6 gives 1 - 0.5 = 0.5.
            percent = 1f - percent/baseSlider.CurrentPercent;
        }
        
        slider.value = percent;
        filledImage.fillAmount = percent;
    }

    void SetMinMaxValue(float minValue, float maxValue) {
        
        // The percent is taken against the old range before it is replaced. With current 5 in
        // 0..10 it is 0.5, which becomes 10 in a new range of 0..20.
        percent = Mathf.Abs((_currentValue - _minValue) / (_maxValue - _minValue));
        _minValue = minValue;
        _maxValue = maxValue;

       
        if (minLabel) {
            minLabel.text = minValue.ToString(NUMBER_FORMAT);
        }
        if (maxLabel) {
            maxLabel.text = maxValue.ToString(NUMBER_FORMAT);
        }

        SetValueImpl(_minValue + percent * (_maxValue - _minValue));
    }
}
