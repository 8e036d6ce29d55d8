using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Feb19022002803.Lists
{
    /// <summary>
    /// The city page's scrolling list: one ControlMenuItem_City per city. The menu issue fills it.
    /// </summary>
    public class ListSRIACity : MonoBehaviour
    {
        public void SetItems(List<Data_City> items)
        {
        }

        public void ScrollTo(int nItemIndex)
        {
        }

        public void SmoothScrollTo(int nItemIndex, float fDuration)
        {
        }
    }
}
