/*
 * Sets the main texture's vertical offset to minus three times the input.
 */
using UnityEngine;
using Core;

public class CaterpillarUVAnim : MonoBehaviour {
    public void SlideByRelativ(float relativ)
    {
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, relativ * -3f));
    }
}
