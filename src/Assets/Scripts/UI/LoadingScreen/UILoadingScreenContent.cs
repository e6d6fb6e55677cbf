/*
 * Serializable pairing of a scene type with a loading-screen content string, both editable only in
 * the inspector.
 */
using Core.ScenesLoading;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.LoadingScreen
{
#pragma warning disable S1104
    [Serializable]
    public class UILoadingScreenContent
    {
        [SerializeField]
        private SceneType sceneType;
        [SerializeField]
        private string loadingScreenContent;
    }
}
