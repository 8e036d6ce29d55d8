using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Feb20091235155.Lists
{
    /// <summary>
    /// The level page's scrolling list: one ControlMenuItem_Level per level. The menu issue fills
    /// it.
    /// </summary>
    public class ListSRIALevel : MonoBehaviour
    {
        public void SetItems(List<Data_City_Level> items)
        {
        }

        public MyListItemViewsHolder GetItemViewsHolder(int nItemIndex)
        {
            return null;
        }
    }

    public class MyListItemViewsHolder
    {
        public ControlMenuItem_Level Control;
    }
}
