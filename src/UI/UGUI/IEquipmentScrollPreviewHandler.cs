/*
 * Internal contract exposing the GameObject used as a scroll preview.
 */
using UnityEngine;

namespace UI.UGUI
{
    internal interface IEquipmentScrollPreviewHandler
    {
        GameObject ScrollPreview { get; }
    }
}
