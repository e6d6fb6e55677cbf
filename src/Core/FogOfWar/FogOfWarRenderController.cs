/*
 * Draws fog of war as a camera image effect. The local team's fog colors are written into a
 * texture, blurred into a render texture, and projected over the rendered frame by a shader that
 * gets an inverse view-projection matrix built in a space scaled by the level bounds. Start
 * removes the component when fog is disabled; otherwise setup waits until the fog controller
 * exists, and updates arrive through its OnFogOfWarUpdated event.
 */
using Core.Shared.FogOfWar;
using JetBrains.Annotations;
using UnityEngine;

namespace Core.FogOfWar
{
	[RequireComponent(typeof(Camera))]
	public class FogOfWarRenderController : MonoBehaviour
	{
		[SerializeField]
		private Color FogColor = Color.black;

		[SerializeField]
		[Range(0f, 1f)]
		private float Seturation = 1;

		[SerializeField]
		[Range(0f, 1f)]
		private float Coloration = 1;

		[SerializeField]
		[Range(0f, 1f)]
		private float Darkness = 1;

		[SerializeField]
		private float BlurSize = 4;

		private Texture2D fogTexture;
		private RenderTexture bluredfogTexture;
		private Bounds bounds;
		private Material fogProjectionMaterial;
		private Material fogBlurMaterial;
		private Camera myCamera;
		private int levelWidth;
		private int levelHeight;
		private bool isInitialized;
		private bool isFogEnabled;

		[UsedImplicitly]
		protected void Start()
		{
			// The setting is read once, so turning fog on later does not bring the destroyed
			// component back.
			isFogEnabled = SettingsCtrl.fogEnabled;
			if (!isFogEnabled)
			{
				Destroy(this);
				return;
			}

			myCamera = GetComponent<Camera>();
			Initialize();
		}

		private void Initialize()
		{			
			// This leaves isInitialized false, so OnRenderImage retries every frame until the
			// controller exists.
			if (FogOfWarManager.FogController == null) return;
			levelWidth = FogOfWarManager.FogController.LevelWidth;
			levelHeight = FogOfWarManager.FogController.LevelHeight;
			var fogScale = FogOfWarManager.FogController.FogScale;
			var fogCenter = FogOfWarManager.FogController.FogCenter;

			fogTexture = new Texture2D(levelWidth, levelHeight, TextureFormat.ARGB32, false);
			fogTexture.filterMode = FilterMode.Bilinear;
			bluredfogTexture = new RenderTexture(levelWidth, levelHeight, 16, RenderTextureFormat.ARGB32);
			// For width 256, height 128 and fogScale 2, the bounds size is (128, 96, 64).
			bounds = new Bounds(fogCenter, new Vector3(levelWidth / fogScale, (levelWidth + levelHeight) / (fogScale * 2), levelHeight / fogScale));

			Shader fogProject = Shader.Find("RalvonexFogOfWar/FogOfWarProjection");
			fogProjectionMaterial = new Material(fogProject);

			Shader fogBlur = Shader.Find("RalvonexFogOfWar/FogOfWarBlur");
			fogBlurMaterial = new Material(fogBlur);

			SetBasicFogParameters();

			FogOfWarManager.FogController.OnFogOfWarUpdated += OnFogOfWarUpdated;			
						
			isInitialized = true;			
		}
		
		private void OnFogOfWarUpdated()
		{
			var data = FogOfWarManager.FogController.GetFogOfWarColor(FogOfWarManager.FogController.LocalUserTeam);
			if (data == null) return;

			fogTexture.SetPixels32(data);
			fogTexture.Apply(false);
			Graphics.Blit(fogTexture, bluredfogTexture);
			// The blurred pass writes into bluredfogTexture, which the projection material already
			// samples as _FogMap, so no rebinding is needed.
			Graphics.Blit(fogTexture, bluredfogTexture, fogBlurMaterial);
		}

		[UsedImplicitly]
		protected void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			if (!isFogEnabled)
			{
				Graphics.Blit(source, destination);
				return;
			}

			if (!isInitialized)
			{
				// Until setup succeeds, the frame passes through without fog and an error is
				// logged.
				Initialize();
				Graphics.Blit(source, destination);
				Debug.LogError("Not initialized!!!");
				return;
			}

			SetCustomCameraPos();
			SetCameraMatrix();
			Graphics.Blit(source, destination, fogProjectionMaterial);
		}

		private void SetCameraMatrix()
		{
			Vector3 prevPos = transform.position;
			// The camera is moved to its scaled position only while the matrix is read and is then
			// put back, so the scene camera itself stays where it was.
			transform.position = GetScaledPosition();
			Matrix4x4 clipToWorld = (myCamera.projectionMatrix * myCamera.worldToCameraMatrix).inverse;
			fogProjectionMaterial.SetMatrix("_InverseMVP", clipToWorld);
			transform.position = prevPos;
		}

		private void SetBasicFogParameters()
		{
			// With the bounds centered at the origin and a size x of 128, x becomes -64 / 128 =
			// -0.5.
			var areaParameters = new Vector4
			                     {
				                     x = bounds.min.x / bounds.size.x,
				                     y = bounds.min.z / bounds.size.z,
				                     z = 1,
				                     w = 1
			                     };
			var mapNormal = new Vector4
			                {
				                x = 0,
				                y = 1,
				                z = 0,
				                w = 1
			                };
			var mapPosition = new Vector4
			                  {
				                  x = bounds.center.x / bounds.size.x,
				                  y = bounds.center.y / bounds.size.y,
				                  z = bounds.center.z / bounds.size.z,
				                  w = 1
			                  };

			fogProjectionMaterial.SetVector("_AreaParameters", areaParameters);
			fogProjectionMaterial.SetVector("_MapNormal", mapNormal);
			fogProjectionMaterial.SetVector("_MapPosition", mapPosition);
			fogProjectionMaterial.SetTexture("_FogMap", bluredfogTexture);

			// These inspector values are sent only once, during Initialize, so later edits have no
			// effect.
			fogProjectionMaterial.SetFloat("_Seturation", Seturation);
			fogProjectionMaterial.SetFloat("_Coloration", Coloration);
			fogProjectionMaterial.SetFloat("_Darkness", Darkness);
			fogProjectionMaterial.color = FogColor;
			// Scaled by the level size: BlurSize 4 with 256 + 128 gives 8 / 384, about 0.021.
			fogBlurMaterial.SetFloat("_BlurPower", BlurSize * 2f / (levelWidth + levelHeight));
		}

		private Vector3 GetScaledPosition()
		{
			// Divides each axis by the bounds size, matching the units of _MapPosition and
			// _AreaParameters.
			return new Vector3(
				transform.position.x / bounds.size.x,
				transform.position.y / bounds.size.y,
				transform.position.z / bounds.size.z);
		}

		private void SetCustomCameraPos()
		{
			Vector3 scaledCameraPos = GetScaledPosition();
			Vector4 customCameraPos = new Vector4
			                          {
				                          x = scaledCameraPos.x,
				                          y = scaledCameraPos.y,
				                          z = scaledCameraPos.z,
				                          w = 1
			                          };
			fogProjectionMaterial.SetVector("_CustomCameraPos", customCameraPos);
		}
	}
}
