/*
 * Serializable pair that links a PanelType value to its panel GameObject.
 */
using System;

namespace UI.UGUI
{
	[Serializable]
	public class PanelTypeEntry
	{
		public PanelType type;
		public UnityEngine.GameObject panelGameObject;
	}
}
