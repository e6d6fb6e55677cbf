using System;
using UnityEngine;

namespace Core.Sounds
{
    /// <summary>
    /// Class for storage sound effects for unit proccess sounds for unit (like a moving, crafting etc.)
    /// </summary>
    [Serializable]
    public class ProccesAudioClipInfo : AudioClipInfo, IProccessClip
    {
            
    }
}
