/*
 * Shows the pickaxe power state as an icon above the upper third of the main GUI area, with a bar
 * along that line. Start subscribes to static power, pickaxe-change and rescale events, and
 * OnDestroy removes those same handlers. Event handlers set the bar width and start one LeanTween
 * scale that shrinks it to zero; its id is kept so the next event can cancel it. During Cooldown
 * or End, OnGUI draws the outline plus a clipped copy of the icon that fills upward as Update
 * tracks cooldown progress. In other states the icon is tinted by a colour coroutine.
 */
using UnityEngine;
using System.Collections;
using System;

public class PickaxePowerGUI : MonoBehaviour
{
	
	/// <summary>
	/// Step interval in seconds of the colour coroutine; each step adds lerpSmoothness/duration, so
	/// a 0.2 s fade is ten 0.02 s steps.
	/// </summary>
	private const float lerpSmoothness = 0.02f;

	private Rect rInfoArea;
	
	private LTRect rPowIcon;
	
	private LTRect rPowBar;
	
	private Vector2 popScale;
	private Vector2 popLoc;
	private Vector2 popOriScale;
	private Vector2 popOriLoc;
	
	/// <summary>
	/// Only the bar tween is stored here; the icon pop tweens are never tracked, so
	/// CancelAnimations leaves them running.
	/// </summary>
	private int? rAnimationID; //Can be cancelled
	private IEnumerator lerpFunc;
	private Color lerpingPowColor;
	
	//to support cooldown fill
	private Rect rScroll;
	/// <summary>
	/// rScroll is the on-screen clip whose height is the filled part; rScollView is three icons
	/// tall with the icon drawn in the middle third.
	/// </summary>
	private Rect rScollView;
	private Rect rScrollIconLoc;
	private Vector2 rScrollPos;
	
	/// <summary>
	/// Update recomputes the label and clip only when this whole-second value changes.
	/// </summary>
	private int prevCooldown;

	private GUIStyle infoStyle;
	private string cooldownString;
	
	private Texture2D powTex;
	private Texture2D powOutlineTex;

	private bool cooldownViewActive;
	/// <summary>
	/// Guards against starting more than one dismiss coroutine, since OnGUI runs several times per
	/// frame.
	/// </summary>
	private bool cooldownDismissScheduled;
	
	// Use this for initialization
	void Start ()
	{
		powTex = PickaxeController.GetPowIcon(PickaxeController.ActivePickaxe);
		powOutlineTex = PickaxeController.GetPowIcon(PickaxeController.ActivePickaxe,true);

		lerpingPowColor = Color.white;

		infoStyle = new GUIStyle(GUIUtil.baseTextStyle);
		infoStyle.alignment = TextAnchor.MiddleCenter;
		
		// Must come after infoStyle is created, because it sets infoStyle.fontSize.
		UpdateDimensions();
		
		PickaxePowerController.PickaxePowerBlockUpdateEvent += OnPowerProgressUpdate;
		PickaxePowerController.PickaxePowerEvent += OnPowerEvent;
		PickaxeGO_Controller.PickaxeChange += OnPickaxeChange;
		GUIextensions.ScreenRescaled += ScreenRescaleEvent;
	}

	void OnDestroy()
	{
		PickaxePowerController.PickaxePowerBlockUpdateEvent -= OnPowerProgressUpdate;
		PickaxePowerController.PickaxePowerEvent -= OnPowerEvent;
		PickaxeGO_Controller.PickaxeChange -= OnPickaxeChange;
		GUIextensions.ScreenRescaled -= ScreenRescaleEvent;
	}
	
	private void UpdateDimensions()
	{
		float iconSize = mainGUI.MainGUIArea.height * .04f;
		// Margin is the smaller of 2% width and 1.5% height; for a 1000x800 area this gives
		// min(20, 12) = 12 and an icon of 32.
		float margin = Math.Min(mainGUI.MainGUIArea.width * .02f, mainGUI.MainGUIArea.height * .015f);
		rPowIcon = new LTRect(margin, mainGUI.UpperThirdLocation.yMax - margin - iconSize , iconSize, iconSize);
		rInfoArea = new Rect(rPowIcon.x, rPowIcon.rect.yMax + margin * 1.5f, mainGUI.MainGUIArea.width*.3f, rPowIcon.height * 1.2f);
		rPowBar = new LTRect(0, mainGUI.UpperThirdLocation.yMax , 0, mainGUI.MainGUIArea.height * .006f);

		rScroll = new Rect(rPowIcon.x,rPowIcon.y,rPowIcon.width,0);//width doesnt matter, will resize height upon cooldown
		rScrollPos = new Vector2(0,0);//updates upon cooldown progressChange
		rScollView = new Rect(0,0,rPowIcon.width,rPowIcon.height*3);//space to scroll
		rScrollIconLoc = new Rect(0,rPowIcon.height,rPowIcon.width,rPowIcon.height);

		popOriScale = new Vector2(rPowIcon.width, rPowIcon.height);
		popOriLoc = new Vector2(rPowIcon.x, rPowIcon.y);
		float popMod = 1.6f;
		popScale = new Vector2(rPowIcon.width * popMod, rPowIcon.height * popMod);
		// The icon is offset by half its growth so it stays centred: a 32 icon grows to 51.2 and
		// shifts by 9.6 on each axis.
		popLoc = new Vector2(rPowIcon.x - (rPowIcon.width * (popMod-1f)/2), rPowIcon.y - (rPowIcon.height * (popMod-1f)/2));

		// Font size is fitted so the widest expected label fits in 90% of the info area.
		infoStyle.fontSize = GUIUtil.FontSizeCalc(infoStyle,"Cooldown: 99:99",new Vector2(rInfoArea.width*.9f,rInfoArea.height*.9f));
	}

	void Update()
	{
		if(PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.Cooldown)
		{
			if(prevCooldown != (int)PickaxePowerController.CurrentCooldown)
			{
				prevCooldown = (int)PickaxePowerController.CurrentCooldown;
				cooldownString = "Cooldown:  " + GUIUtil.SecondsToMinutesPrettyString(prevCooldown);

				//change scroll progress clip
				float progWidthPerc = 1 - PickaxePowerController.CurrentCooldown / PickaxePowerController.GetBaseCoolDown();
				float lastPartMod;
				// Progress maps piecewise to fill: the first 5% fills 0–20% of the icon, the
				// middle 90% fills 20–90%, the last 5% fills 90–100%; progress 0.5 gives 0.2h +
				// 0.7h*0.5 = 0.55h.
				if(progWidthPerc <= .05f)
				{
					lastPartMod = progWidthPerc/.05f/1;
					rScroll.height = rPowIcon.height*.2f * lastPartMod;
				}else if(progWidthPerc >= .95f)
				{
					lastPartMod = (progWidthPerc-.95f)/0.05f/1;
					rScroll.height = rPowIcon.height*.9f + rPowIcon.height*.1f * lastPartMod;
				}else
				{
					lastPartMod = (progWidthPerc-.05f)/.9f/1;
					rScroll.height = rPowIcon.height*.2f + rPowIcon.height*.7f * lastPartMod;
				}

				rScroll.y = rPowIcon.rect.yMax - rScroll.height;//updates y to keep basebar rectPow
				// For a fill of 0.2h the scroll offset is 1.8h, showing view rows 1.8h–2h, which
				// is the bottom fifth of the icon; a full fill gives offset h, the whole icon.
				rScrollPos.y = rPowIcon.height + (rPowIcon.height - rScroll.height);
				
			}
		}
	}
	
	void OnGUI()
	{
		GUI.depth = 4;
		
		if(PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.Cooldown 
			|| PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.End)
		{
			GUI.DrawTexture(rPowIcon.rect,powOutlineTex);
			
			// With no styles, the scroll view only clips the icon to rScroll.
			GUI.BeginScrollView(rScroll,rScrollPos,rScollView, GUIStyle.none,GUIStyle.none);
			GUI.DrawTexture(rScrollIconLoc,powTex);
			GUI.EndScrollView();

			// RepeatButton is true only while held, so the label shows during the press and then
			// for 2 more seconds through DismissCooldownView.
			if(GUI.RepeatButton (rPowIcon.rect, GUIContent.none, GUIStyle.none))
			{
				GUI.DrawTexture(rInfoArea,ResourceManager.black60Pixel);
				GUI.Label(rInfoArea, cooldownString,infoStyle);
				cooldownViewActive = true;
			}else if(cooldownViewActive)
			{
				if(!cooldownDismissScheduled){
					cooldownDismissScheduled = true;
					StartCoroutine(DismissCooldownView());
				}

				GUI.DrawTexture(rInfoArea,ResourceManager.black60Pixel);
				GUI.Label(rInfoArea, cooldownString,infoStyle);
			}
			
		}else
		{
			//progress and active have lerping color
			Color preColor = GUI.color; //store
			GUI.color = ResourceManager.powColor;
			GUI.DrawTexture(rPowIcon.rect,powOutlineTex);
			
			GUI.color = lerpingPowColor;
			GUI.DrawTexture(rPowIcon.rect,powTex);
			// The bar uses a brighter texture in the Active state than while progress is building.
			GUI.DrawTexture(rPowBar.rect,PickaxePowerController.CurrentPowerState == PickaxePowerController.PowerState.Active ? ResourceManager.white95Pixel : ResourceManager.white65Pixel);
			
			// GUI.color is global state, so it is restored to keep later GUI drawing untinted.
			GUI.color = preColor; //restore
		}
	}

	private void ScreenRescaleEvent()
	{
		UpdateDimensions();
		// UpdateDimensions made new LTRects, so the old bar tween is cancelled; the colour
		// coroutine keeps running.
		CancelAnimations();
		
		if(PickaxePowerController.PercentCompleteThreshold < 1) //then may not be complete
		{
			//set to current progress location, keep going
			rPowBar.width = mainGUI.MainGUIArea.width * PickaxePowerController.PercentCompleteThreshold;
			// Duration equals percent/0.01, so 0.3 gives a 30 s shrink, one percent of the area
			// width per second; at 1 or more the bar stays at zero width.
			float dur = PickaxePowerController.PercentCompleteThreshold / 0.01f; //move x percentage every increment
			
			rAnimationID = LeanTween.scale(rPowBar, new Vector2(0f,rPowBar.height), dur).uniqueId;
		}
	}

	private IEnumerator DismissCooldownView() {
		// Both flags are cleared after 2 s; if the button is still held, OnGUI sets the view
		// active again.
		yield return new WaitForSeconds(2);
		cooldownViewActive = false;
		cooldownDismissScheduled = false;
	}
	
	
	private void OnPickaxeChange()
	{
		CancelAnimations(true);

		// Any leftover bar is shrunk over 0.5 s before the icons are swapped.
		if(rPowBar.width > 0)
		{
			rAnimationID = LeanTween.scale(rPowBar, new Vector2(0,rPowBar.height), .5f).uniqueId;
		}
		
		powTex = PickaxeController.GetPowIcon(PickaxeController.ActivePickaxe);
		powOutlineTex = PickaxeController.GetPowIcon(PickaxeController.ActivePickaxe,true);
	}
	
	private void OnPowerProgressUpdate()
	{
		CancelAnimations();
		
		if(PickaxePowerController.PercentCompleteThreshold < 1) //prevent negative width
		{
			rPowBar.width = mainGUI.MainGUIArea.width * PickaxePowerController.PercentCompleteThreshold;
			
			// Zero fade-in and zero hold make the colour snap to powColor, then fade to white over
			// 0.2 s.
			LerpColorPop(0f,0f,0.2f); //never lerp in, quickly out for progress
			float dur = PickaxePowerController.PercentCompleteThreshold / 0.01f; //move x percentage every increment
			rAnimationID = LeanTween.scale(rPowBar,new Vector2(0f,rPowBar.height),dur).uniqueId;
		}
	}
	
	private void OnPowerEvent(PickaxePowerController.PowerState newState)
	{
		if(newState == PickaxePowerController.PowerState.Active)
		{
			// The colour lerp is cancelled and the colour set to powColor, so it stays tinted
			// while the full-width bar shrinks over BaseDuration.
			CancelAnimations(true);

			lerpingPowColor = ResourceManager.powColor;
			
			rPowBar.width = mainGUI.MainGUIArea.width; //full width, then shrink as animated
			
			float dur = PickaxePowerController.BaseDuration; 
			rAnimationID = LeanTween.scale(rPowBar,new Vector2(0,rPowBar.height),dur).uniqueId;
		}
		
		if(newState == PickaxePowerController.PowerState.End)
		{
			CancelAnimations(true);
			
			lerpingPowColor = Color.white;
			//stop bar move
			rPowBar.width = 0;
			
			//reset cooldown fill
			rScroll.height = 0;
		}
		
		if(newState == PickaxePowerController.PowerState.CooldownComplete)
		{
			//play cooldown complete music related sound
			ResourceManager.AudioManager.Play(ResourceManager.AudioLabel.PickaxePowerReady);
			
			//lerp color in quickly then out slowly!  (pop)
			LerpColorPop(.1f,1,.5f);
			
			//lerp up and down
			LeanTween.move(rPowIcon,popLoc,.5f).setEase(LeanTweenType.easeOutExpo);
			// The shrink back starts only when the grow tween completes, giving a 1 s pop in
			// total.
			LeanTween.scale(rPowIcon,popScale,.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(()=>{
				LeanTween.move(rPowIcon,popOriLoc,.5f).setEase(LeanTweenType.easeInQuad);
				LeanTween.scale(rPowIcon,popOriScale,.5f).setEase(LeanTweenType.easeInQuad);
			});
		}
	}
	
	//helper
	private void CancelAnimations(bool cancelColorLerp = false)
	{
		if(rAnimationID != null)
		{
			LeanTween.cancel((int)rAnimationID);
			rAnimationID = null;
		}
		
		// The colour coroutine is stopped only when asked, so progress updates can still restart
		// their own fade.
		if(cancelColorLerp && lerpFunc != null)
		{
			StopCoroutine(lerpFunc);
			lerpFunc = null;
		}
	}

	//pop color in/out
	private void LerpColorPop(float inDuration, float holdDuration, float outDuration)
	{
		// Only one colour coroutine may run; a new one replaces the old and starts from the
		// current colour.
		if(lerpFunc != null)
		{
			StopCoroutine(lerpFunc);
			lerpFunc = null;
		}

		lerpFunc = _lerpColorPop(inDuration,holdDuration,outDuration);
		StartCoroutine(lerpFunc);
	}
	
	//lerp color in, hold, then out
	private IEnumerator _lerpColorPop(float inDuration, float holdDuration, float outDuration)
	{
		//in
		if(inDuration > 0)
		{
			float progress = 0;
			Color startCol = lerpingPowColor;
			
			float increment = lerpSmoothness / inDuration;
			// The last step can overshoot, so the target colour is set exactly after each loop.
			while(progress < 1)
			{
				lerpingPowColor = Color.Lerp(startCol,ResourceManager.powColor,progress);
				progress += increment;
				yield return new WaitForSeconds(lerpSmoothness);
			}
		}
		
		lerpingPowColor = ResourceManager.powColor;

		yield return new WaitForSeconds(holdDuration);

		if(outDuration > 0)
		{
			float progress = 0;
			Color startCol = lerpingPowColor;
			
			float increment = lerpSmoothness / outDuration;
			while(progress < 1)
			{
				lerpingPowColor = Color.Lerp(startCol,Color.white,progress);
				progress += increment;
				yield return new WaitForSeconds(lerpSmoothness);
			}
		}
		
		lerpingPowColor = Color.white;
	}
}
