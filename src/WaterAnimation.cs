/*
 * Scrolls the material's texture at uvwSpeed units per second, wrapping each offset component with
 * % 1 so it stays between -1 and 1.
 */
using UnityEngine;

public class WaterAnimation : MonoBehaviour {
	
	public Vector2 uvwSpeed;
	protected Renderer renderer;	

	void Start()
	{
		this.renderer = GetComponent<Renderer>();
	}
	
	void Update()
	{
        Vector2 offset = this.renderer.material.mainTextureOffset + uvwSpeed * Time.deltaTime;
		offset.x = offset.x % 1;
		offset.y = offset.y % 1;
		this.renderer.material.mainTextureOffset = offset;
	}
}
