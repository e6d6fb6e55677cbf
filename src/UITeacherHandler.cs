/*
 * Shows a teacher message through the object's alpha tweener and tracks a character-by-character
 * reveal timed in unscaled time. It tweens out and disables itself when the hide time passes or
 * when ClearMessage is called.
 */
using UnityEngine;
using UI.UGUI;

public class UITeacherHandler : MonoBehaviour
{
    private string text;
    private bool textShowing;
    private float textShowingStartTime;
    private int savedFontSize;
    private float hideTime;
    public float textShowSpeed = 50f;
    public Color notCompleteColor = Color.black;
    public Color completeColor = Color.green;
   

    public void SetText(string text, float duration)
    {
        enabled = true;

        // Both overloads start the tweener with the 0 to 1 pair; hiding uses 1 to 0.
        gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 0, 1, false);
        gameObject.GetComponent<AlphaTweenerReplace>().Tween();
        this.text = text;
        textShowing = true;
        // Unscaled time keeps the timing running while Time.timeScale is 0.
        textShowingStartTime = Time.unscaledTime;
        hideTime = Time.unscaledTime + duration;
    }

    public void SetText(string text)
    {
        enabled = true;

        gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 0, 1, false);
        gameObject.GetComponent<AlphaTweenerReplace>().Tween();
        this.text = text;
        textShowing = true;
        textShowingStartTime = Time.unscaledTime;
        // No auto-hide: only ClearMessage hides this message.
        hideTime = float.MaxValue;
    }

    private void Awake()
    {
        
    }

    void Update()
    {
        UpdateTextShow();
        UpdateHide();
    }

    protected void UpdateTextShow()
    {
        if (!textShowing)
        {
            return;
        }

        var showingTime = Time.unscaledTime - textShowingStartTime;
        // At 50 characters per second, 0.3 s reveals 15 characters; clamping to the text length
        // ends the reveal.
        var currentCharacter = Mathf.Clamp((int)(textShowSpeed * showingTime), 0, text.Length);
        if(currentCharacter >= text.Length)
        {
            textShowing = false;
        }
    }

    private void UpdateHide()
    {
       
        if (Time.unscaledTime >= hideTime)
        {
            gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 1, 0, false);
            gameObject.GetComponent<AlphaTweenerReplace>().Tween();
            // Disabling the component stops Update, so hiding happens once until SetText enables
            // it again.
            enabled = false;
        }
    }

    public void ClearMessage()
    {
        gameObject.GetComponent<AlphaTweenerReplace>().SetParameters(0.5f, 1, 0, false);
        gameObject.GetComponent<AlphaTweenerReplace>().Tween();
        enabled = false;
    }
}
