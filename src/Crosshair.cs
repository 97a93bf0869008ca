/*
 * Drives an on-screen crosshair. Each frame outside preview mode it spins the outer ring and
 * places itself at the mouse, or, under touch input, at Distance along the last aim direction from
 * the player's screen position while fading out. UpdateCrosshair sets that direction and angle and
 * restores full opacity. The fire and charge methods scale animation clips to the weapon's timing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Crosshair : MonoBehaviour {

	public bool IsPreview;
	public float Distance;

	public Image EnergyRing;
	public Image Triborder;
	public Image Triline1;
	public Image Triline2;
	public Image Triline3;
	public Image CircleCenter;
	public Image Tricenter;
	public Image Ring;
	public Image Indicator;

	Animation AnimComp;
	RectTransform RectComp;
	Vector2 LastDirection;
	CanvasGroup CanvasGroupComp;
	
	public float CurrentAngle;
	
	void Start ()
	{
		AnimComp = GetComponent<Animation>();
		CanvasGroupComp = GetComponent<CanvasGroup>();
		RectComp = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(!IsPreview){
			Ring.transform.Rotate(new Vector3(0, 0, 2));

			if(InputManager.instance.UseTouch){
				// Fades by 0.01 per frame and is fully gone after 100 frames unless
				// UpdateCrosshair resets alpha to 1.
				CanvasGroupComp.alpha -= 0.01f;
			}
			
			if(InputManager.instance.UseTouch){
				
				Vector2 ScreenPos = Camera.main.WorldToScreenPoint(WaveManager.instance.Player.transform.position);
				// Positions are offsets from the screen centre, so half the screen size is
				// subtracted from screen coordinates.
				RectComp.anchoredPosition = ScreenPos - new Vector2(Screen.width, Screen.height) /2 + LastDirection * Distance;
				
				return;
			}
			
			RectComp.anchoredPosition = (Vector2) (Input.mousePosition - new Vector3(Screen.width, Screen.height)/2);
			
		}
	}
	
	public void UpdateCrosshair(Vector3 Direction, float Angle){
		LastDirection = Direction;
		transform.rotation = Quaternion.Euler(new Vector3(0, 0, Angle));
		CurrentAngle = Angle;
		CanvasGroupComp.alpha = 1;
	}
	
	public void FireCrosshair(float FireDelay){
		// Speed is clip length over FireDelay, so one play lasts FireDelay: a 0.5 s clip with a
		// 0.25 s delay plays at speed 2.
		AnimComp["CrosshairFire"].speed = AnimComp["CrosshairFire"].length / FireDelay;
		
		if(AnimComp.isPlaying){
			// While any clip is playing, the fire clip is rewound to its start rather than started
			// again.
			AnimComp.Rewind("CrosshairFire");
		}else{
			AnimComp.Play("CrosshairFire");
		}
	}
	
	public void SetColor (Color32 ColorValue){
		EnergyRing.color = ColorValue;
		Triborder.color = ColorValue;
		Triline1.color = ColorValue;
		Triline2.color = ColorValue;
		Triline3.color = ColorValue;
		CircleCenter.color = ColorValue;
		Tricenter.color = ColorValue;
		Indicator.color = ColorValue;
		// The ring keeps the hue but uses alpha 50 of 255.
		Ring.color = new Color32(ColorValue.r, ColorValue.g, ColorValue.b, 50);
	}
	
	public void EnergyFill(float Fraction){
		EnergyRing.fillAmount = Fraction;
	}
	
	public void StartCharge (bool IsStarting, float ChargeTime = 0){
		if(IsStarting){
			AnimComp["CrosshairCharge"].speed = AnimComp["CrosshairCharge"].length / ChargeTime;
			AnimComp.Play("CrosshairCharge");
		}else{
			// Negating the speed runs the charge clip backwards from its current point.
			AnimComp["CrosshairCharge"].speed *= -1;
		}
	}
}
