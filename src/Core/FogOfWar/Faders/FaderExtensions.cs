/*
 * Deep-copies a material array: each element becomes a new Material built from the original, so
 * edits leave the source alone.
 */
using UnityEngine;


namespace Core.FogOfWar.Faders
{
	public static class FaderExtensions
	{
		public static Material[] CloneMaterials(this Material[] materials)
		{
			Material[] newMats = new Material[materials.Length];
			for (int i = 0; i < materials.Length; i++)
				newMats[i] = new Material(materials[i]);
			return newMats;
		}
	}
}
