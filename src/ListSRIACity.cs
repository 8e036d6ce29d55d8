/*
 * Lays out one pooled item per city in Database.Instance.List_City when the list starts, and
 * scrolls the list to a city's row. SetItems sets the Content height that ScrollY reads, so
 * scrolling before SetItems has run clamps against a stale height.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Your.Namespace.Here18Feb19022002803.Lists
{
    /// <summary>
    /// The city page's scrolling list: one ControlMenuItem_City per city, stacked from the top of
    /// Content, each as high as Prefab_Item.
    /// </summary>
    public class ListSRIACity : MonoBehaviour
    {
        public ControlMenu_City Parents;
        public ControlMenuItem_City Prefab_Item;
        public RectTransform Content;
        public List<ControlMenuItem_City> List_Items = new List<ControlMenuItem_City>();

        void Start()
        {
            SetItems(Database.Instance.List_City);
        }

        public void SetItems(List<Data_City> items)
        {
            float fHeight = Prefab_Item.GetComponent<RectTransform>().rect.height;
            for (int i = 0; i < items.Count; i++)
            {
                // A clone is made only when the pool runs out: with 3 pooled items and 5 cities,
                // indexes 3 and 4 are created and the first three are reused.
                if (i == List_Items.Count)
                {
                    ControlMenuItem_City item = Instantiate(Prefab_Item, Content);
                    item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -i * fHeight);
                    List_Items.Add(item);
                }
                List_Items[i].gameObject.SetActive(true);
                List_Items[i].SetData(Parents, items[i], i);
            }
            for (int i = items.Count; i < List_Items.Count; i++)
            {
                List_Items[i].gameObject.SetActive(false);
            }
            Content.sizeDelta = new Vector2(Content.sizeDelta.x, items.Count * fHeight);
        }

        float ScrollY(int nItemIndex)
        {
            // Content can scroll up by its height less the viewport's. With 10 rows of 100 and a
            // 400-high viewport, index 8 asks for 800 and is clamped to 600.
            float fMax = Mathf.Max(0, Content.rect.height - GetComponent<RectTransform>().rect.height);
            return Mathf.Clamp(nItemIndex * Prefab_Item.GetComponent<RectTransform>().rect.height, 0, fMax);
        }

        public void ScrollTo(int nItemIndex)
        {
            Content.anchoredPosition = new Vector2(Content.anchoredPosition.x, ScrollY(nItemIndex));
        }

        public void SmoothScrollTo(int nItemIndex, float fDuration)
        {
            // Stops any running tween first, so a second call starts from wherever the first left
            // Content.
            Content.DOKill();
            Content.DOLocalMove(Content.localPosition + new Vector3(0, ScrollY(nItemIndex) - Content.anchoredPosition.y, 0), fDuration);
        }
    }
}
