/*
 * Serializable pairing of one SceneType with the UIDynamicPart array that UIDynamicPartController
 * creates when that scene type was the last one loaded.
 */
using Core.ScenesLoading;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Common
{
    [Serializable]
    public class UILocationParts
    {
        [SerializeField] private SceneType sceneType;
        [SerializeField] private UIDynamicPart[] parts;

        public SceneType SceneType { get { return sceneType; } }
        public UIDynamicPart[] Parts { get { return parts; } }
    }
}
