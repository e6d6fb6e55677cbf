/*
 * Scene component holding the shop categories, as edited in the Inspector.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

namespace UI.UGUI
{
    public class ShopInfoContainer : MonoBehaviour
    {
        public List<ShopCategory> categories = new List<ShopCategory>();
    }
}
