/*
 * Drives the player's stamina bar GUI. SetSlider turns a fill fraction into a slider offset and
 * lights one of three level indicators. A looping coroutine swaps two slider materials every half
 * second. A second coroutine makes the displayed stamina count up and down through GuiListener
 * until it is stopped, and stopping it sends the cached real value back. The static Instance
 * refers to whichever bar ran Start most recently.
 */
using System.Collections;
using UnityEngine;

public class ContainerStaminia : MonoBehaviour
{
	public Transform theSlider;
    public GameObject theRedOverlay;
	public MeshRenderer theSliderAnimation;
	
	public GameObject theMaxPowerHighlight;
 
    public LevelState[] Levels;

	/// <summary>
	/// Slider travel along local x; a fraction of 1 puts the slider at x = -8.
	/// </summary>
	float fMaxValue = 8;

	private const float fValueFierce = -7.0f;
	private const float fValueStrong = -3.72f;
	private const float fValueWeak = -0.57f;

	private bool bAnimateRunner = false;
	
	/// <summary>
	/// Thresholds on slider x that split levels 1, 2 and 3 outside exercise mode.
	/// </summary>
	private const float fCutValue1 = -1.896484f;
	private const float fCutValue2 = -5.385742f;
	
	/// <summary>
	/// Exercise-mode thresholds; in that mode the slider also snaps to fValueWeak, fValueStrong or
	/// fValueFierce.
	/// </summary>
	private const float fExerCutValue1 = -2.666f;
	private const float fExerCutValue2 = -5.322f;
	
	private int nCachedStamina;
	private int nMaxStamina;
	private bool bNeed2RestoreStamina = false;
	
	private static ContainerStaminia theContainerStaminia = null;
	
	public static ContainerStaminia Instance
	{
		get
		{
			return theContainerStaminia;
		}	
	}
	
    public void Start()
	{
        theRedOverlay.animation.Play();

		theSliderAnimation.materials[0].color = new Color(1,1,1,1);
        theSliderAnimation.materials[1].color = new Color(1,1,1,0);
		
		theContainerStaminia = this;
    }

    public void SetSlider(float fPercentage, bool bExercise)
    {
        // The red overlay shows only when the fraction is zero or below.
        theRedOverlay.SetActiveRecursively(fPercentage <= 0);
        
        Vector3 pos = theSlider.localPosition;
        // Example: 0.5 gives x = -4. Outside exercise mode, -4 lies between -1.896 and -5.386, so
        // it is level 2. In exercise mode it lies between -2.666 and -5.322, also level 2, and the
        // slider snaps to -3.72.
        pos.x = -(fPercentage * fMaxValue);
        theSlider.localPosition = pos;

		
		if (bExercise)
		{
			if (pos.x > fExerCutValue1)
			{
                SetLevelState(1);
				pos.x = fValueWeak;
			} 
			else 
			{
	            if (pos.x > fExerCutValue2)
				{
	                SetLevelState(2);
					pos.x = fValueStrong;
				} 
				else 
				{
					SetLevelState(3);
					pos.x = fValueFierce;
				}
			}
			
			// Exercise mode overwrites the proportional position written above with the snapped
			// one.
			theSlider.localPosition = pos;
		} else {
			if (pos.x > fCutValue1)
			{
                SetLevelState(1);
			} 
			else 
			{
	            if (pos.x > fCutValue2)
				{
	                SetLevelState(2);
				} 
				else 
				{
					SetLevelState(3);
				}
			}
		}				
		
		AnimateRunner();
    }

    public void SetLevelState(int nCurrentLevel)
    {
		theMaxPowerHighlight.SetActive(nCurrentLevel ==3);
        // Every Off object stays shown and only Levels[nCurrentLevel - 1] shows its On object, so
        // a level outside 1..Levels.Length lights none.
        for (int i = 0; i < Levels.Length; i++) {
            Levels[i].Off.gameObject.SetActiveRecursively(true);
            Levels[i].On.gameObject.SetActiveRecursively(false);
            if (i + 1 == nCurrentLevel) {
                Levels[i].On.gameObject.SetActiveRecursively(true);
            }
        }
    }

	public void AnimateRunner()
	{
		// StartCoroutine runs IAnimateRunner up to its first yield at once, so bAnimateRunner is
		// already true on return and a second call starts no duplicate loop.
		if (!bAnimateRunner)
			StartCoroutine("IAnimateRunner");
	}

	IEnumerator IAnimateRunner()
	{
		bAnimateRunner = true;
		while (bAnimateRunner)
		{
			yield return new WaitForSeconds(.5f);
			Switch();
		}
	}
	
	public void StopAnimateRunner()
	{
		bAnimateRunner = false;
		StopCoroutine("IAnimateRunner");
	}

	void Switch ()
	{
		// Keyed on material 0's alpha; Start leaves material 0 opaque, so the first switch hides
		// it and shows material 1.
		if (theSliderAnimation.materials[0].color.a == 0)
		{
			theSliderAnimation.materials[0].color = new Color(1,1,1,1);
	        theSliderAnimation.materials[1].color = new Color(1,1,1,0);
		} else 
		{
			theSliderAnimation.materials[0].color = new Color(1,1,1,0);
	        theSliderAnimation.materials[1].color = new Color(1,1,1,1);
		}
	}
	
	//-----------------------NEW BAR START----------------------------//
	
	public void AnimateNewPowerBar(int nCurStam, int nMaxStam)
	{
		nCachedStamina = nCurStam;
		nMaxStamina = nMaxStam;

		// Marks that the real stamina must be sent back when the animation stops.
		bNeed2RestoreStamina = true;
		StartCoroutine("IEAnimateNewPowerBar");
	}

	public void StopNewPowerBarAnimation()
	{
		StopCoroutine("IEAnimateNewPowerBar");
		// Only the first stop after a start resends the cached stamina, because the flag clears
		// below.
		if(bNeed2RestoreStamina)
			GuiListener.Instance.StaminaChange(nCachedStamina, nMaxStamina, typeof(Player));

		bNeed2RestoreStamina = false;
	}

	IEnumerator IEAnimateNewPowerBar()
	{
		bool bAnimate = true;
		int nCur = nCachedStamina;
		int nMax = nMaxStamina;
		int nDir = -1;
		while (bAnimate)
		{
			GuiListener.Instance.StaminaChange(nCur, nMax, typeof(Player));
			yield return new WaitForSeconds(.05f);
			nCur += 1 * nDir;
			// Example: from 2 with max 5 it reports 2, 1, 0, turns at 0, climbs to 5, then falls
			// again; the clamps keep the value inside 0..nMax at each turn.
			if (nCur <= 0 || nCur >= nMax)
			{
				nDir *= -1;
				nCur = Mathf.Max(nCur, 0);
				nCur = Mathf.Min(nCur, nMax);
			}
		}
	}
	
	//----------------------NEW BAR END---------------------------//
}
