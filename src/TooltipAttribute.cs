/*
 * Attribute carrying tooltip text for a field.
 */
using UnityEngine;

public class TooltipAttribute : PropertyAttribute
{
    public readonly string text;

    public TooltipAttribute(string text)
    {
        this.text = text;
    }
}
