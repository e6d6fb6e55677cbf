/*
 * Pairs a slot index with the workshop level it needs; GetSlotsByLevels gives base and premium
 * slots level 0.
 */
namespace UI.UGUI.Workshop
{
	public class WorkshopSlotForLevel
	{
		public WorkshopSlotForLevel(int slotIndex, int requiredLevel)
		{
			SlotIndex = slotIndex;
			RequiredLevel = requiredLevel;
		}

		public int SlotIndex { get; }

		public int RequiredLevel { get; }
	}
}
