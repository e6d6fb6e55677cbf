using System;

namespace Core.Shared.GameLogic.Aspects
{
    /// <summary>
    /// Marks an enum whose values the editor shows under the names given by EnumInstFieldName.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class EnumInst : Attribute
    {
    }

    /// <summary>
    /// Name and tooltip the editor shows for one enum value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumInstFieldName : Attribute
    {
        public string CustomName { get; }
        public string ToolTip { get; }

        public EnumInstFieldName(string customName, string toolTip)
        {
            CustomName = customName;
            ToolTip = toolTip;
        }
    }
}
