/*
 * Serializable preset for one floating text label: its size, color, motion, timing, gravity and
 * screen offset, with defaults set in the constructor.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.EventText
{
	[Serializable]
	public partial class UITextSettings
	{
		public UITextSettings()
		{
			fontSize = 32;
			fontColor = Color.white;
			speed = Vector3.up;
			duration = 2;
			fadeTime = 0.5f;
			showTime = 0.3f;
			screenPositionOffset = Vector2.zero;
		}

		public int fontSize;
		public Color fontColor;
		public float duration;
		public float fadeTime;
		public float showTime;
		public bool useGravity;
		public Vector2 screenPositionOffset;
		/// <summary>
		/// This is set in code rather than in the Inspector. When true, UITextManager takes the
		/// label from its picture pool.
		/// </summary>
		[HideInInspector]
		public bool useTextPicPrefab;
	}
}
