/*
 * Holds the chest type a chest button stands for, which OnBuyButton reads.
 */
using SolleTia.BackEnd;
using UnityEngine;

namespace UI.UGUI
{
    public class ChestUIBtnType : MonoBehaviour, IChestType
    {
        [SerializeField]
        private ChestType chestType;
        public ChestType ChestType
        {
            get { return chestType; }
            set { chestType = value; }
        }
    }
}
