using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Mar14031740099.Lists
{
    /// <summary>
    /// The quest page's scrolling list: one ControlMenuItem_Quest per playing quest. The menu issue
    /// fills it.
    /// </summary>
    public class ListSRIAQuest : MonoBehaviour
    {
        public void SetItems(List<PlayData_Quest> items)
        {
        }
    }
}
