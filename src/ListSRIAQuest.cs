/*
 * Lays out one pooled ControlMenuItem_Quest per PlayData_Quest, reusing clones across calls and
 * giving each its row index through SetData.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Mar14031740099.Lists
{
    /// <summary>
    /// The quest page's scrolling list: one ControlMenuItem_Quest per playing quest, stacked from
    /// the top of Content, each as high as Prefab_Item.
    /// </summary>
    public class ListSRIAQuest : MonoBehaviour
    {
        public ControlMenu_Quest Parents;
        public ControlMenuItem_Quest Prefab_Item;
        public RectTransform Content;
        public List<ControlMenuItem_Quest> List_Items = new List<ControlMenuItem_Quest>();

        public void SetItems(List<PlayData_Quest> items)
        {
            float fHeight = Prefab_Item.GetComponent<RectTransform>().rect.height;
            for (int i = 0; i < items.Count; i++)
            {
                if (i == List_Items.Count)
                {
                    // The clone is added before it is positioned, so List_Items[i] here is the new
                    // clone. Row i sits i item-heights below Content's top, so row 2 of 150-high
                    // items is at -300.
                    List_Items.Add(Instantiate(Prefab_Item, Content));
                    List_Items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * fHeight);
                }
                List_Items[i].gameObject.SetActive(true);
                List_Items[i].SetData(Parents, items[i], i);
            }
            for (int i = items.Count; i < List_Items.Count; i++)
            {
                List_Items[i].gameObject.SetActive(false);
            }
            // Content's height covers only the visible rows, so an empty list gives it height
            // zero.
            Content.sizeDelta = new Vector2(Content.sizeDelta.x, items.Count * fHeight);
        }
    }
}
