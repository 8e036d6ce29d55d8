using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Apr26023416325.Lists
{
    /// <summary>
    /// The stage page's scrolling list: one ControlMenuItem_StageGroup per row number, -1 being the
    /// ad row. The menu issue fills it.
    /// </summary>
    public class ListSRIAStage : MonoBehaviour
    {
        public ControlMenu_Stage Parents;

        public void SetItems(List<int> items)
        {
        }

        public void ScrollTo(int nItemIndex)
        {
        }
    }
}
