/*
 * Picks a random tip image, then loads a level asynchronously, copying its progress to the slider
 * each frame until the load is done.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {

	public Slider LoadingBar;
	public Image RandomTipsImage;
	public Sprite[] TipsList;

	public IEnumerator StartLoading (string targetLevel, bool showAds = false) {

		// Integer Random.Range excludes the maximum, so rand is a valid index unless TipsList is
		// empty.
		int rand = Random.Range (0, TipsList.Length);

		RandomTipsImage.sprite = TipsList [rand];
		
		yield return null;
		
		AsyncOperation loadingProcess = Application.LoadLevelAsync (targetLevel);
		
		while(loadingProcess.isDone == false){
		
			LoadingBar.value = loadingProcess.progress;
		
			yield return null;
		
		}
	
	}

}
