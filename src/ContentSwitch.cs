/*
 * Cross-fades between CanvasGroup panels: Switch fades the ActiveIndex panel out over 0.2 s and
 * deactivates it, then activates the new one and fades it in. The fades use SetUpdate(true), so
 * they run whatever Time.timeScale is. OnEnable reveals whatever ActiveIndex holds, so callers set
 * it before enabling.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ContentSwitch : MonoBehaviour {

	public Content[] Contents;
	public int ActiveIndex;
	public bool RollbackActiveIndex;

	public void Switch(int index){
		StartCoroutine(ContentSwitchCoroutine(index));
	}

	IEnumerator ContentSwitchCoroutine(int index){
		yield return StartCoroutine(ContentHide(ActiveIndex));
		// The index changes only after the hide finishes, so the old panel is the one faded out.
		ActiveIndex = index;
		yield return StartCoroutine(ContentReveal(ActiveIndex));
	}

	public IEnumerator ContentReveal(int index){
		// Alpha is zeroed before activation so the panel never shows a frame at full opacity.
		Contents[index].ContentGroup.alpha = 0;
		Contents[index].ContentGroup.gameObject.SetActive(true);
		Contents[index].ContentGroup.DOFade(1, 0.2f).SetUpdate(true); //SetUpdate is required for delayed animations
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.2f));
	}

	public IEnumerator ContentHide(int index){
		Contents[index].ContentGroup.DOFade(0, 0.2f).SetUpdate(true);
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(0.2f));
		// Deactivation waits for the 0.2 s fade so the panel does not vanish mid-fade.
		Contents[index].ContentGroup.gameObject.SetActive(false);
	}

	private void Awake(){
		for(int i = 0; i < Contents.Length; i++){
			Contents[i].ContentRect = Contents[i].ContentGroup.GetComponent<RectTransform>();
		}
	}

	private void OnEnable(){
		StartCoroutine(ContentReveal(ActiveIndex));
	}

	[System.Serializable]
	public class Content{
		public CanvasGroup ContentGroup;
		public RectTransform ContentRect;
	}
}
