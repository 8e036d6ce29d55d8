/*
 * Lays out one pooled ControlMenuItem_Level per level, each wrapped in a MyListItemViewsHolder,
 * and hands those holders out by index. SetItems must run before GetItemViewsHolder, which reads
 * only the holders SetItems has created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Your.Namespace.Here18Feb20091235155.Lists
{
    /// <summary>
    /// The level page's scrolling list: one ControlMenuItem_Level per level, stacked from the top
    /// of Content, each as high as Prefab_Item.
    /// </summary>
    public class ListSRIALevel : MonoBehaviour
    {
        public ControlMenu_Level Parents;
        public ControlMenuItem_Level Prefab_Item;
        public RectTransform Content;
        List<MyListItemViewsHolder> List_Holders = new List<MyListItemViewsHolder>();

        public void SetItems(List<Data_City_Level> items)
        {
            float fHeight = Prefab_Item.GetComponent<RectTransform>().rect.height;
            for (int i = 0; i < items.Count; i++)
            {
                // Holders are added only when the pool runs short. Extra ones left from a longer
                // earlier list are hidden below, not destroyed.
                if (i == List_Holders.Count)
                {
                    MyListItemViewsHolder holder = new MyListItemViewsHolder();
                    holder.Control = Instantiate(Prefab_Item, Content);
                    holder.Control.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * fHeight);
                    List_Holders.Add(holder);
                }
                List_Holders[i].Control.gameObject.SetActive(true);
                List_Holders[i].Control.SetData(Parents, items[i]);
            }
            for (int i = items.Count; i < List_Holders.Count; i++)
            {
                List_Holders[i].Control.gameObject.SetActive(false);
            }
            Content.sizeDelta = new Vector2(Content.sizeDelta.x, items.Count * fHeight);
        }

        public MyListItemViewsHolder GetItemViewsHolder(int nItemIndex)
        {
            // There is no bounds check. An index at or beyond the number of holders created so far
            // throws, while an index past the current level count returns a hidden holder.
            return List_Holders[nItemIndex];
        }
    }

    public class MyListItemViewsHolder
    {
        public ControlMenuItem_Level Control;
    }
}
