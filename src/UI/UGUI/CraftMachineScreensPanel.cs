/*
 * Empty component type, held by the armory panel's screensPanel field.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class CraftMachineScreensPanel : MonoBehaviour
    {
    }
}
