/*
 * Builds one ContentBox per ShipContents entry in a horizontal row under this RectTransform, then
 * widens itself to hold the row. Boxes are made in Awake and refreshed on each OnEnable, which
 * Unity runs after Awake, so the array exists before the first refresh.
 */
using UnityEngine;

public class ContentManager : MonoBehaviour {

	public ContentType Type;
	public GameObject ContentBoxPrefab;
	public GameObject ContentSublayer;

	public string[] ShipContents;

	ContentBox[] ContentBoxes;

	public float ContentHalfWidth = 116;
	public float ContentDistance = 250;

	private void Awake(){
		CreateContents();
	}

	private void OnEnable(){
		UpdateShipShopContents();
	}

	public void CreateContents(){
		ContentBoxes = new ContentBox[ShipContents.Length];

		float x = 0f;
		for(int i = 0; i < ShipContents.Length; i++){
			GameObject NewContentBox = Instantiate(ContentBoxPrefab, transform.position, Quaternion.identity);
			RectTransform NewRect = NewContentBox.GetComponent<RectTransform>();

			// Zeroing the vertical offsets stretches the box to the parent's height; scale is
			// reset because SetParent keeps world scale by default.
			NewContentBox.transform.SetParent(transform);

			NewRect.offsetMax = new Vector2(NewRect.offsetMax.x, 0);
			NewRect.offsetMin = new Vector2(NewRect.offsetMin.x, 0);
			NewRect.localScale = Vector3.one;
			// Box i sits at ContentHalfWidth + i * ContentDistance, e.g. i = 2 gives 116 + 500 =
			// 616.
			NewRect.anchoredPosition = new Vector2(ContentHalfWidth + i * ContentDistance, NewRect.anchoredPosition.y);
			x = NewRect.sizeDelta.x;

			ContentBoxes[i] = NewContentBox.GetComponent<ContentBox>();
			//Apply content ID
			ContentBoxes[i].ContentName = ShipContents[i];
			ContentBoxes[i].ContentBoxUpdate();
		}

		//Resize content window to fit all content
		RectTransform Rect = GetComponent<RectTransform>();
		Rect.sizeDelta = new Vector2(GetContentSize(x), Rect.sizeDelta.y);
	}

	float GetContentSize(float x){
		// n boxes of width x plus n - 1 gaps of 250 - x; n = 4 and x = 232 give 928 + 54 = 982.
		return ShipContents.Length * x + (ShipContents.Length - 1) * (250 - x);
	}

	public void UpdateShipShopContents(){
		for(int i = 0; i < ContentBoxes.Length; i++){
			ContentBoxes[i].ContentBoxUpdate();
		}
	}
}
