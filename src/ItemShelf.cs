using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemShelf : MonoBehaviour {
	//ItemOnShelf.cs와 관련된 상수
	public static int ITEM_MARGIN_LEFT = 40;
	public static int ITEM_GAP = 170;

	//Inspector에서 타겟 Item, ItemOnShelf 설정(인자전달 대상)
	public List<ItemMaxCountPair> IMCPList;

	//ItemOnShelf List
	private List<ItemOnShelf> itemOnShelfList;

	/// <summary>
	/// The list is built here from the shelf's children; PutItemsOnShelf and EmptyShelf build it
	/// again from the items they leave, so GetTotalItemNum and GetUsedItemNum count those.
	/// </summary>
	void Start () {
		int childCount = transform.childCount;
		itemOnShelfList = new List<ItemOnShelf>();
		for (int i = 0; i < childCount; i++){
			itemOnShelfList.Add(transform.GetChild(i).GetComponent<ItemOnShelf>());
		}
	}
	public void AddItemOnList(GameObject obj, int maxCount)
    {
        IMCPList.Add(new ItemMaxCountPair(obj, maxCount));
    }
	public void PutItemsOnShelf(Color col)
	{
		// DestroyImmediate removes old children at once, so the childCount used below reflects
		// only the new items; iterating backwards keeps indices valid.
		for(int i = transform.childCount - 1; i >= 0; i--){
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
		itemOnShelfList = new List<ItemOnShelf>();

		for(int i = 0; i < IMCPList.Count; i++){
			GameObject itemOnShelf = Instantiate(IMCPList[i].prefab);
			itemOnShelf.name = IMCPList[i].prefab.name;
			itemOnShelf.transform.SetParent(transform);

			ItemOnShelf iOnShelf = itemOnShelf.GetComponent<ItemOnShelf>();
			// Added to the prefab's serialized count, not assigned, so a prefab count of zero
			// gives a stock of maxCount.
			iOnShelf.ChangeItemCount(IMCPList[i].maxCount);
			iOnShelf.SetMaxItemCount(IMCPList[i].maxCount);
			IMCPList[i].itemOnShelf = iOnShelf; //prefab&item쌍의 item값을 추가함
			itemOnShelfList.Add(iOnShelf);

			//색상설정
			itemOnShelf.GetComponent<Image>().color = col;
			iOnShelf.SetItemCountColor(col);

			//RT설정
	        RectTransform rt = itemOnShelf.GetComponent<RectTransform>();
			// Slots are laid out left to right; slot 2 sits at 40 + 170 * 2 = 380.
			rt.anchoredPosition = new Vector3(ITEM_MARGIN_LEFT + ITEM_GAP * i, 0, 0);
            Vector3 localPos = itemOnShelf.transform.localPosition;
            itemOnShelf.transform.localPosition = new Vector3(localPos.x, localPos.y, 0);
	        itemOnShelf.transform.localScale = IMCPList[i].prefab.transform.localScale;
		}
	}
	public void EmptyShelf()
	{
		for(int i = transform.childCount - 1; i >= 0; i--){
			DestroyImmediate(transform.GetChild(i).gameObject);
		}
		IMCPList.Clear();
		itemOnShelfList = new List<ItemOnShelf>();
	}
	public int GetTotalItemNum(){
		int res = 0;
		foreach(ItemOnShelf i in itemOnShelfList){
			res += i.maxItemCount;
		}
		return res;
	}
	public int GetUsedItemNum(){
		int res = 0;
		foreach(ItemOnShelf i in itemOnShelfList){
			res += i.itemCount;
		}
		// Used = total capacity minus what is still on the shelf, e.g. 5 total with 3 left gives
		// 2.
		return GetTotalItemNum() - res;
	}
	public int GetListCount()
	{
		return IMCPList.Count;
	}
	public void InitializeItemsOnShelfList()
	{
		IMCPList = new List<ItemMaxCountPair>();
	}
}

//ItemShelf에 담기는 타입
public class ItemMaxCountPair
{
	//해당 아이템 prefab
	public GameObject prefab;
	public int maxCount;

	//원본 ItemShelf에 담기는, prefab이 열린 결과물
	public ItemOnShelf itemOnShelf;

    public ItemMaxCountPair(GameObject prefab, int maxCount){
		this.prefab = prefab;
		this.maxCount = maxCount;
	}
}
