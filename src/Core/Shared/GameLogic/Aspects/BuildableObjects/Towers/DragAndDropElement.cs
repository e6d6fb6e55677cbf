/*
 * Pairs a world drop position with the buildable area it lands in. Both properties have private
 * setters, so code outside the struct sets them only through the constructors.
 */
using UnityEngine;

namespace Core.Shared.GameLogic.Aspects.BuildableObjects.Towers
{
    public partial struct DragAndDropElement
    {
        public DragAndDropElement(Vector3 position, IBuildableAreaAspect area)
        {
            Position = position;
            Area = area;
        }

        /// <summary>
        /// A drop position outside every buildable area.
        /// </summary>
        public DragAndDropElement(Vector3 position) : this(position, null)
        {
        }

        public Vector3 Position { get; private set; }

        public IBuildableAreaAspect Area { get; private set; }
    }
}
