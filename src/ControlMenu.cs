/*
 * Base for a menu that collects its child items, numbers them by their order in the hierarchy and
 * remembers the last selected index. Subclasses override Init, ChangeData and Set_Select to load
 * their data and react to clicks.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlMenu : MonoBehaviour
{
    public Control_ScrollRect MyScrollRect;
    public List<ControlMenuItem> List_Items = new List<ControlMenuItem>();
    public ControlMenuItem Prefab_Item;

    public bool IsPublished;
    public int PrevSelected = 0;

    protected virtual void Awake()
    {
        MyScrollRect = GetComponentInChildren<Control_ScrollRect>();
    }

    public virtual void ChangeData()
    {
        
    }

    public virtual void Init()
    {
        var items = GetComponentsInChildren<ControlMenuItem>();
        if (items.Length > 0)
        {
            List_Items.AddRange(items);

            for (int i = 0; i < List_Items.Count; i++)
            {
                List_Items[i].Init(this, i);
            }
        }
    }

    public virtual void Set_Select(int nIndex)
    {
        // Only the index is stored here; updating the item visuals is left to subclasses.
        PrevSelected = nIndex;
    }
}
