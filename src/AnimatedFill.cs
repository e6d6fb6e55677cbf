/*
 * Each frame, and in edit mode too, copies the clamped fillAmount into the Image on this object.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AnimatedFill : MonoBehaviour
{
	private Image sprite;

	[Range(0f, 1f)]
    public float fillAmount = 1f;
	
    
	private void Awake()
	{
		sprite = GetComponent<Image>();
	}
	
	private void Update()
	{
		sprite.fillAmount = Mathf.Clamp01(fillAmount);
	}
}
