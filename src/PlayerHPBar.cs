/*
 * Shows the player ship's health as a slider and text. It reads max health once at start and polls
 * current health each frame. On a change it updates the bar and restarts a looping colour tween:
 * below a fifth of max health the fill and text pulse red, otherwise the fill loops toward white.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHPBar : MonoBehaviour
{
	public Text TextComponent;
	public Image FillImage;

	private PlayerShip PlayerComponent;
	private int MaxHealth;
	private int UIHealth;

	private void Start()
	{
		PlayerComponent = WaveManager.instance.Player.GetComponent<PlayerShip>();
		MaxHealth = PlayerComponent.MaxHealth;
		// Bar width grows linearly with max health: 50 gives 380 px and 350 gives 800, so 200
		// gives 380 + 0.5 × 420 = 590.
		transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(380f + ((MaxHealth - 50f) / 300f) * 420f, transform.parent.GetComponent<RectTransform>().sizeDelta.y);
		TextComponent.text = string.Format("{0} / {1}", MaxHealth, MaxHealth);
	}

	private void Update()
	{
		if (UIHealth != PlayerComponent.CurrentHealth)
		{
			UIHealth = PlayerComponent.CurrentHealth;

			if (UIHealth < (MaxHealth * 0.2f))
			{
				// The pulse of an earlier hit is rewound and killed, so pulses never stack.
				FillImage.DORewind(true);
				FillImage.DOKill(false);
				TextComponent.DORewind(true);
				TextComponent.DOKill(false);
				FillImage.DOColor(Color.red, 0.2f).SetLoops(-1, LoopType.Yoyo);
				TextComponent.DOColor(Color.red, 0.2f).SetLoops(-1, LoopType.Yoyo);

				// The clamp sits in the low branch because any negative value is already under the
				// threshold; it keeps the text and fill at 0 or above.
				if (UIHealth < 0)
				{
					UIHealth = 0;
				}
			}
			else
			{
				FillImage.DORewind(true);
				FillImage.DOKill(false);
				TextComponent.DORewind(true);
				TextComponent.DOKill(false);
				FillImage.DOColor(Color.white, 0.2f).SetLoops(-1, LoopType.Yoyo);
			}

			float fillAmount = (float)UIHealth / (float)MaxHealth;
			TextComponent.text = string.Format("{0}/{1}", UIHealth, MaxHealth);
			GetComponent<Slider>().value = fillAmount;
		}
	}
}
