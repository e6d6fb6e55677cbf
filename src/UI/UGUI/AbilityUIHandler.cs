/*
 * Sets an ability button's GameObject name to a sortable key: a zero-padded four-digit number
 * followed by the ability id.
 */
using UnityEngine;

namespace UI.UGUI{
	public class AbilityUIHandler : UIHandler
	{
		public int uniqueSortingOrder;
		public string abilityId;
		public override string GetUniqueName ()
		{
			return abilityId;
		}
		public override void SetSortingName()
		{
			// Unique abilities use the inspector-set uniqueSortingOrder; all others use their
			// unlock level. For example, level 7 gives "0007" plus the id.
			name = (UniqueItemsManager.IsUniqueItem(abilityId) ? uniqueSortingOrder : GetUnlockLevel()).ToString("0000") + abilityId;
		}
	}
}
