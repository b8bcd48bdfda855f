/*
 * Turns a grid of image parts into game objects. ItemComponent wraps a texture and a name and can
 * build either a world sprite or a UI image from it. ItemComponentCombination holds an 11 by 11
 * array of per-cell part lists. ShowAllIC places a sprite for each part at its cell coordinates
 * under a parent and remembers it, so SetAllSelected and DestroyAllIC can later restyle or remove
 * exactly those objects. CreateFloatingItem builds a separate UI copy on the Item Floating Canvas.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemComponentByPosition
{
    public List<ItemComponent> ICList { get; set; }
}

public class ItemComponent
{
    public ItemComponent(Texture2D image, string name)
    {
        ItemComponentImage = image;
        ItemComponentName = name;
    }

    public Texture2D ItemComponentImage { get; set; }
    public string ItemComponentName { get; set; }


    public GameObject CreateSpriteObject(Color color)
    {
        // Uses the 120 by 120 pixel block at the texture's bottom-left corner, with the pivot 5
        // pixels in from that corner on each axis.
        Sprite tmpSprite = Sprite.Create(ItemComponentImage,
                new Rect(0, 0, 120, 120), new Vector2(5f / 120, 5f / 120));
        tmpSprite.name = ItemComponentName;

        GameObject tmpGO = new GameObject();
        tmpGO.name = ItemComponentName;
        tmpGO.tag = "IC";
        tmpGO.AddComponent<SpriteRenderer>();
        tmpGO.GetComponent<SpriteRenderer>().sprite = tmpSprite;
        tmpGO.GetComponent<SpriteRenderer>().color = color;

        return tmpGO;
    }

    public GameObject CreateImageObject()
    {
        Sprite tmpSprite = Sprite.Create(ItemComponentImage,
                new Rect(0, 0, 120, 120), new Vector2(5f / 120, 5f / 120));
        tmpSprite.name = ItemComponentName;

        GameObject tmpGO = new GameObject();
        tmpGO.name = ItemComponentName;
        tmpGO.layer = LayerMask.NameToLayer("UI");
        tmpGO.AddComponent<Image>();
        tmpGO.GetComponent<Image>().sprite = tmpSprite;

        return tmpGO;
    }
}

public class ItemComponentCombination
{
    private List<GameObject> loadedICList = new List<GameObject>();
    public ItemComponentByPosition[,] ICBPArray { get; set; }

    public void ShowAllIC(Transform parentTrans, Color color)
    {
        // Needs ICBPArray to be at least 11 by 11 with a non-null ICList in every cell.
        for (int i = 0; i < 11; i++)
        {
            for (int j = 0; j < 11; j++)
            {
                if (ICBPArray[i, j].ICList.Count != 0)
                {
                    foreach (var IC in ICBPArray[i, j].ICList)
                    {
                        GameObject tmpGO = IC.CreateSpriteObject(color);
                        tmpGO.transform.parent = parentTrans;
                        tmpGO.transform.localScale = new Vector3(1f, 1f);
                        // One local unit per cell, so a part in cell (3, 7) sits at (3, 7) under
                        // the parent.
                        tmpGO.transform.localPosition = new Vector3(i, j);
                        tmpGO.layer = parentTrans.gameObject.layer;
                        loadedICList.Add(tmpGO);
                    }
                }
            }
        }
    }

    public void DestroyAllIC()
    {
        foreach (var GO in loadedICList)
        {
            GameObject.Destroy(GO);
        }

        // Clearing lets the next ShowAllIC start a fresh list instead of keeping references to
        // destroyed objects.
        loadedICList.Clear();
    }

    public void SetAllSelected(int order, Color color)
    {
        // Only objects made by ShowAllIC are affected; the floating UI copy is not tracked here.
        if (loadedICList != null && loadedICList.Count > 0)
        {
            foreach (var GO in loadedICList)
            {
                GO.GetComponent<SpriteRenderer>().sortingOrder = order;
                GO.GetComponent<SpriteRenderer>().color = color;
            }
        }
    }

    public GameObject CreateFloatingItem()
    {
        int iMax = 0;
        int jMax = 0;

        GameObject floatingItem = new GameObject();
        floatingItem.name = "Floating Item";
        floatingItem.layer = LayerMask.NameToLayer("UI");
        floatingItem.transform.parent = GameObject.Find("Item Floating Canvas").transform;
        floatingItem.AddComponent<RectTransform>();
        floatingItem.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f);

        for (int i = 0; i < 11; i++)
        {
            for (int j = 0; j < 11; j++)
            {
                if (ICBPArray[i, j].ICList.Count != 0)
                {
                    if(i > iMax)
                    {
                        iMax = i;
                    }
                    if(j > jMax)
                    {
                        jMax = j;
                    }

                    foreach (var IC in ICBPArray[i, j].ICList)
                    {
                        GameObject tmpGO = IC.CreateImageObject();
                        tmpGO.transform.SetParent(floatingItem.transform);
                        tmpGO.transform.localScale = new Vector3(1.2f, 1.2f);

                        Vector2 IRectTransformSizeDelta = tmpGO.GetComponent<RectTransform>().sizeDelta;
                        // Each part is offset by its own RectTransform size per cell step, so cell
                        // (2, 1) with a 100 by 100 image lands at (200, 100).
                        tmpGO.GetComponent<RectTransform>().anchoredPosition = new Vector3(i * IRectTransformSizeDelta.x, j * IRectTransformSizeDelta.y);
                    }
                }
            }
        }
        // The pivot is half the highest occupied column and row: parts reaching cell (2, 4) give a
        // pivot of (1, 2), and an empty grid leaves it at (0, 0).
        floatingItem.GetComponent<RectTransform>().pivot = new Vector2(iMax / 2f, jMax / 2f);

        return floatingItem;
    }
}
