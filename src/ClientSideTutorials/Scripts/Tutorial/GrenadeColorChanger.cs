/*
 * Applies a fixed colour shift to every renderer under this object, inactive ones included, when
 * it awakens, and exposes the same shift through IManualColorShift.
 */
using Core.FogOfWar.Faders;
using UnityEngine;

namespace ClientSideTutorials.Scripts.Tutorial
{
	public partial class GrenadeColorChanger : MonoBehaviour, IManualColorShift
	{
		private Vector3 shift;

		public Vector3 GetColorShift { get { return shift; } }

		public GrenadeColorChanger()
		{
			shift = new Vector3(219, 2.3f, 0.65f);
		}
		
		public void Awake()
		{
			var renderers = GetComponentsInChildren<Renderer>(true);
			ColorShift.ShiftColors(shift, renderers);
		}
	}
}
