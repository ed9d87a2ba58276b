/*
 * Runs a note-timing minigame: while the speed set by SetSpeed is above zero, Update spawns notes
 * on a timer and slides each from PtStart to PtEnd, and ButtonDown judges a press against the
 * oldest note's distance from the hit point. A hit removes the note and raises nStreak; a miss, a
 * wrong button or a note passing PtEnd clears every note, resets the streak and shows feedback
 * text. Start must run before Update or ButtonDown, since it computes fHitInterp. Events go to the
 * optional receiver from SetMsgReceiver through SendMessage, and when no device is connected, hits
 * and misses move the tier up or down.
 */
using UnityEngine;
using System.Collections.Generic;

public class RythmGame : MonoBehaviour 
{
	/// <summary>
	/// Star equals Left | Right, so the bitwise test in ButtonDown accepts either button for a star
	/// note: Star &amp; Left = 3 &amp; 1 = 1, which is non-zero.
	/// </summary>
	[System.Flags]
	public enum eButton { Left = 1, Right = 2, Star = 3 }

	public enum eTier { eTierInvalid = -1, eTier0 = 0, eTier1 = 1, eTier2 = 2, eTier3 = 3, eTierMax = 4 }
	
	public class Note
	{
		public eButton eNote;
		/// <summary>
		/// Fraction of the path from PtStart (0) to PtEnd (1) the note has covered; going past 1
		/// counts as a miss.
		/// </summary>
		public float mInterp;
		public Transform mNoteTrans;
		public Note( eButton inNote, Transform inNoteTrans )
		{
			eNote = inNote;
			mInterp = 0.0f;
			mNoteTrans = inNoteTrans;
		}
	}
	
	public GameObject BnLeft;
	public GameObject BnBGLeft;
	public GameObject BnRight;
	public GameObject BnBGRight;
	public GameObject BnStar;
	public GameObject BnBGStar;
	public GameObject BnRing;
	public GameObject BnWrong;
	
	public Transform PtStart;
	public Transform PtEnd;
	public Transform PtHit;
	
	public TextMesh TextBad;
	public TextMesh TextGood;
	
	public const int MAX_STEAK = 10;
	public const float MIN_SPEED = 0.1f;
	private const float NOTE_SPEED = 0.3f;
	private const float NOTE_CLEAR_DELAY = 2.5f;
	private const float NOTE_HIT_WINDOW = 0.12f;
	private const float NOTE_HIT_WINDOW_PERFECT = 0.04f;
	private const float NOTE_HIT_WINDOW_AWESOME = 0.08f;
	private const float NOTE_HIT_WINDOW_WRONG = 0.2f;
	
	private Transform mMsgReceiver;
	
	private bool bPaused;
	
	private float fHitInterp;
	private float fPromptBuffer;
	private float fSpeed;
	
	private Note mNotePrompt;
	private Note mNoteButton;
	
	private List<Note> mNotes = new List<Note>();
	
	private int nStreak;
	
	private float fNoteDelay;
	/// <summary>
	/// Gaps in seconds between spawns, used in order; the last entry repeats once reached, and
	/// ClearNotes starts the sequence over.
	/// </summary>
	private float[] fNoteDelays = new float[3] { NOTE_CLEAR_DELAY, NOTE_CLEAR_DELAY, NOTE_CLEAR_DELAY };
	private int nNoteDelayIndex;
	
	private bool[,] bButtonCur = new bool[2, 2];
	private bool[,] bButtonLast = new bool[2, 2];
	
	private bool[] bPauseActive = new bool[9];
	
	private eTier eCurTier;
	private int nStreakCount;
	private int nTier1StreakTarget = 4;
	private int nTier2StreakTarget = 6;
	
	// Use this for initialization
	void Start() 
	{
        BnLeft.SetActiveRecursively(false);
        BnBGLeft.SetActiveRecursively(false);
        BnRight.SetActiveRecursively(false);
        BnBGRight.SetActiveRecursively(false);
        BnStar.SetActiveRecursively(false);
        BnBGStar.SetActiveRecursively(false);
        BnRing.SetActiveRecursively(false);
        BnWrong.SetActiveRecursively(false);
		TextGood.gameObject.SetActiveRecursively(false);
		TextBad.gameObject.SetActiveRecursively(false);
		
		// Where the hit point sits as a fraction of the start-to-end path; for example, with the
		// hit point 6 units from the start and the end 10 units away, this is 0.6, which a note
		// reaches after 0.6 / NOTE_SPEED = 2 seconds.
		fHitInterp = (PtHit.position - PtStart.position).magnitude / (PtEnd.position - PtStart.position).magnitude;
	}
	
	void Update()
	{
		if(bPaused)
		{
			return;
		}
		
		if(fSpeed > 0.0f)
		{
			fNoteDelay -= Time.deltaTime;
			// Adding the next delay instead of assigning it keeps any overshoot from this frame,
			// so spawn timing does not drift.
			if(fNoteDelay <= 0.0f)
			{
				fNoteDelay += fNoteDelays[nNoteDelayIndex];
				if(nNoteDelayIndex < fNoteDelays.Length-1)
				{
					++nNoteDelayIndex;
				}
				AddNote();
			}
			
			// Update Notes
			bool clear = false;
			// Stops at the first note found past the end; the other notes are not moved this
			// frame, but ClearNotes removes them all right after.
			for(int i = mNotes.Count-1; i >= 0; --i)
			{
				mNotes[i].mInterp += NOTE_SPEED * Time.deltaTime;
				mNotes[i].mNoteTrans.position = Vector3.Lerp( PtStart.position, PtEnd.position, mNotes[i].mInterp );
				if(mNotes[i].mInterp > 1.0f)
				{
					clear = true;
					break;
				}
			}
			if(clear)
			{
				ClearNotes(true);
                BnWrong.SetActiveRecursively(false);
                // Turning the object off and then on again makes Unity run its disable and enable
                // events, so feedback that is already showing starts over.
                BnWrong.SetActiveRecursively(true);
				Sound.PlayOneShot(Sound.eSoundID.eMinigameBad);
				TextBad.text = "Too Late!";
				TextGood.gameObject.SetActiveRecursively(false);
				TextBad.gameObject.SetActiveRecursively(false);
				TextBad.gameObject.SetActiveRecursively(true);
				UpdateStreak(-1);
			}
		}
		if(!bPaused)
		{
			UpdateDeviceInput();
			
			float fTime = float.PositiveInfinity;
			if(mNotes.Count > 0)
			{
				// fPromptBuffer moves the check ahead of the real hit point, so the receiver is
				// prompted before the note arrives.
				fTime = Mathf.Abs(mNotes[0].mInterp + fPromptBuffer - fHitInterp);
			}
			// When there are no notes, fTime stays infinite and the short-circuit skips mNotes[0];
			// comparing against mNotePrompt sends only one prompt per note.
			if(fTime <= NOTE_HIT_WINDOW && mNotes[0] != mNotePrompt)
			{
				mNotePrompt = mNotes[0];
				if(mMsgReceiver)
				{
					// The special prompt comes when a hit on this note would complete the streak,
					// at nStreak 9.
					if(nStreak == MAX_STEAK - 1)
					{
						mMsgReceiver.SendMessage("PromptInputSpecial");
					}
					else
					{
						mMsgReceiver.SendMessage("PromptInputNormal");
					}
				}
			}
			
			if(BnRing && mNotes.Count > 0)
			{
				fTime = Mathf.Abs(mNotes[0].mInterp - fHitInterp);
				// mNoteButton makes sure the button icons are picked only once per note, when it
				// first comes within half the path of the hit point.
				if(fTime < 0.5f && mNoteButton != mNotes[0])
				{
					mNoteButton = mNotes[0];
					BnLeft.SetActiveRecursively(false);
					BnBGLeft.SetActiveRecursively(false);
					BnRight.SetActiveRecursively(false);
					BnBGRight.SetActiveRecursively(false);
					BnStar.SetActiveRecursively(false);
					BnBGStar.SetActiveRecursively(false);
					BnRing.SetActiveRecursively(false);
					
					// Without a device the plain button icons are shown, and with one the BG
					// variants are shown; only Right changes the ring colour between the two
					// cases.
					bool connected = DeviceManager.Instance.IsConnected();
					switch(mNotes[0].eNote)
					{
						case eButton.Left:
							if(!connected)
							{
								BnLeft.SetActiveRecursively(true);
							}
							else
							{
								BnBGLeft.SetActiveRecursively(true);
							}
							BnRing.SetActiveRecursively(true);
							BnRing.renderer.material.color = Color.blue;
							break;
						case eButton.Right:
							if(!connected)
							{
								BnRight.SetActiveRecursively(true);
								BnRing.SetActiveRecursively(true);
								BnRing.renderer.material.color = Color.red;
							}
							else
							{
								BnBGRight.SetActiveRecursively(true);
								BnRing.SetActiveRecursively(true);
								BnRing.renderer.material.color = Color.green;	
							}
							break;
						case eButton.Star:
							if(!connected)
							{
								BnStar.SetActiveRecursively(true);
							}
							else
							{
								BnBGStar.SetActiveRecursively(true);
							}
							BnRing.SetActiveRecursively(true);
							BnRing.renderer.material.color = Color.white;
							break;
					}
				}
				// Mathf.Lerp clamps its factor to 1, so the ring shrinks toward 100 only in the
				// last stretch, and a longer streak shrinks it later; for example, fTime 0.2 with
				// nStreak 2 gives 0.2 * 2 * 1.5 = 0.6, so the scale is 100 + 180 * 0.6 = 208.
				float scale = Mathf.Lerp( 100.0f, 280.0f, fTime * 2.0f * (1.0f + 0.25f * nStreak) );
				BnRing.transform.localScale = new Vector3( scale, scale, 1.0f );
			}	
		}
	}
	
	private void UpdateDeviceInput()
	{
		DeviceManager DM = DeviceManager.Instance;
		// IsConnected gives at most one device, so the loop below runs once or not at all.
		int numConnected = DM.IsConnected() ? 1 : 0;
		if(numConnected > 0)
		{
            for (int i = 0; i < numConnected; i++)
            {
                // The hand value is used as the first index of 2x2 arrays, so it has to be 0 or 1.
                int hand = i == 0 ? GojiInput.Instance.GetLeftHand : GojiInput.Instance.GetRightHand;
                bButtonCur[hand, 0] = DM.GetKey(1);
                bButtonCur[hand, 1] = DM.GetKey(2);

				// Keep this for getting the key down on the first frame of the key being pressed in ButtonDown
				bButtonLast[hand,0] = bButtonCur[hand,0];
				bButtonLast[hand,1] = bButtonCur[hand,1];
			}
		}
	}
	
	public int GetStreak()
	{
		return nStreak;
	}
	
	public void SetMsgReceiver( Transform inTransform )
	{
		mMsgReceiver = inTransform;
	}
	
	public void SetPaused( bool inPaused )
	{
		bPaused = inPaused;
		if(bPaused)
		{
			// Saves which button objects are visible, because deactivating the whole hierarchy
			// below hides them all, notes included.
			bPauseActive[0] = BnLeft.active;
			bPauseActive[1] = BnRight.active;
			bPauseActive[2] = BnStar.active;
			bPauseActive[3] = BnRing.active;
			bPauseActive[4] = BnWrong.active;	
			bPauseActive[5] = BnBGLeft.active;
			bPauseActive[6] = BnBGRight.active;
			bPauseActive[7] = BnBGStar.active;	
			
            gameObject.SetActiveRecursively(!bPaused);
			Sound.PlayOneShot(Sound.eSoundID.eBell);
		}
		else
		{
            // Reactivating the root turns every child back on, so the saved states are then
            // applied again and the feedback objects are hidden.
            gameObject.SetActiveRecursively(!bPaused);
            BnLeft.SetActiveRecursively(bPauseActive[0]);
            BnRight.SetActiveRecursively(bPauseActive[1]);
            BnStar.SetActiveRecursively(bPauseActive[2]);
            BnRing.SetActiveRecursively(bPauseActive[3]);

            BnBGLeft.SetActiveRecursively(bPauseActive[5]);
            BnBGRight.SetActiveRecursively(bPauseActive[6]);
            BnBGStar.SetActiveRecursively(bPauseActive[7]);

			BnWrong.SetActiveRecursively(false);
			TextGood.gameObject.SetActiveRecursively(false);
			TextBad.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void SetSpeed( float inSpeed )
	{
		// Speed is intensity
		fSpeed = inSpeed;
		
		// clear notes when intensity reaches 0
        if (fSpeed <= MIN_SPEED && mNotes.Count > 0)
		{
			ClearNotes(true);
		}
	}
	
	public void SetPromptBuffer( float inBuffer )
	{
		fPromptBuffer = inBuffer;
	}
	
	public void SetNoteDelays( float[] inDelays )
	{
		// Used as-is in Update, so the array must have at least one entry.
		fNoteDelays = inDelays;
	}
	
	public bool ButtonDown( eButton inButton )
	{
		bool hit = false;
		int index = -1;
		float time = float.PositiveInfinity;
		float value = float.PositiveInfinity;
		// The loop breaks on its first pass, so only the oldest note, at index 0, is ever judged;
		// with no notes, index stays -1 and time stays infinite.
		for(int i = 0; i < mNotes.Count; ++i)
		{
			float inter = mNotes[i].mInterp - fHitInterp;
			float dt = Mathf.Abs( inter );
			if(dt < time)
			{
				time = dt;
				value = inter;
				index = i;
				break;
			}
		}
		
		bool final_hit = false;
		string final_message = string.Empty;
		// A press outside NOTE_HIT_WINDOW, or with no notes, falls through to the miss path below.
		if(index >= 0 && time <= NOTE_HIT_WINDOW)
		{
			if((mNotes[index].eNote & inButton) != 0)
			{
				BnLeft.SetActiveRecursively(false);
				BnBGLeft.SetActiveRecursively(false);
				BnRight.SetActiveRecursively(false);
				BnBGRight.SetActiveRecursively(false);
				BnStar.SetActiveRecursively(false);
				BnBGStar.SetActiveRecursively(false);
				BnRing.SetActiveRecursively(false);
				
				Object.Destroy(mNotes[index].mNoteTrans.gameObject);
				mNotes.RemoveAt(index);
				
				++nStreak;
				hit = true;
				// A full streak of MAX_STEAK clears the remaining notes without sending the
				// ClearNotes message to the receiver.
				if(nStreak == MAX_STEAK)
				{
					ClearNotes(false);
				}
				
				// Feedback
				Sound.PlayOneShot(Sound.eSoundID.eMinigameGood);
				if(time <= NOTE_HIT_WINDOW_PERFECT)
				{
					TextGood.text = "Perfect!";
				}
				else if(time <= NOTE_HIT_WINDOW_AWESOME)
				{
					TextGood.text = "AWESOME!";
				}
				else
				{
					TextGood.text = "Great!";
				}
				TextBad.gameObject.SetActiveRecursively(false);
				TextGood.gameObject.SetActiveRecursively(false);
				TextGood.gameObject.SetActiveRecursively(true);
				final_hit = true;
				UpdateStreak(1);
				
			}
			else
			{
				final_message = "Wrong Button!";
			}
		}
		
		if(!final_hit)
		{
			ClearNotes(true);
			BnWrong.SetActiveRecursively(false);
			BnWrong.SetActiveRecursively(true);
			Sound.PlayOneShot(Sound.eSoundID.eMinigameBad);
			if(final_message.Length > 0)
			{
				TextBad.text = final_message;
			}
			else
			{
				// Presses within NOTE_HIT_WINDOW_WRONG get early or late text based on the sign of
				// the offset; a negative value means the note had not yet reached the hit point.
				if(time <= NOTE_HIT_WINDOW_WRONG)
				{
					if(value < 0.0f)
					{
						TextBad.text = "Too Early!";
					}
					else
					{
						TextBad.text = "Too Late!";
					}
				}
				else
				{
					TextBad.text = "Oops!";
				}
			}
			TextGood.gameObject.SetActiveRecursively(false);
			TextBad.gameObject.SetActiveRecursively(false);
			TextBad.gameObject.SetActiveRecursively(true);
			
			UpdateStreak(-1);
		}
		
		return hit;
	}
	
	/// <summary>
	/// Passes a PromptInputSpecial message on to the receiver under the same name.
	/// </summary>
	private void PromptInputSpecial()
	{
		// Pass this along to the script receiving messages
		if(mMsgReceiver)
		{
			mMsgReceiver.SendMessage("PromptInputSpecial");
		}
	}
	
	private void AddNote()
	{
		// Caps the notes on screen plus hits already made at MAX_STEAK, so no more notes spawn
		// than a full streak needs.
		if(mNotes.Count + nStreak >= MAX_STEAK)
		{
			return;
		}
		
		string prefab = string.Empty;
		eButton button = (eButton)0;
		// The integer overload excludes the upper bound, so this picks Left (0) or Right (1).
		int type = Random.Range(0,2);
		// The last note that can still fit is forced to be a star; for example, nStreak 7 with 2
		// notes on screen makes 9, so a star spawns.
		if(mNotes.Count + nStreak >= MAX_STEAK - 1)
		{
			type = 2;
		}
		
		switch(type)
		{
			// Left
			case 0:
				button = eButton.Left;
				prefab = "Prefabs/Minigame/RythmNoteL";
				break;
			// Right
			case 1:
				button = eButton.Right;
				prefab = "Prefabs/Minigame/RythmNoteR";
				break;
			// Special
			case 2:
				button = eButton.Star;
				prefab = "Prefabs/Minigame/RythmNoteS";
				break;
		}
		
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load(prefab));
		// If the prefab fails to load, no note is added.
		if(go)
		{
			go.transform.parent = transform;
			mNotes.Add(new Note(button,go.transform));
		}
	}
	
	private void ClearNotes( bool inSendMessage )
	{	
		for(int i = 0; i < mNotes.Count; ++i)
		{
			// Each note leaves the list at once, while its object flies off with a random velocity
			// and fades over 0.5 seconds; DestroyMe is added to every note object.
			mNotes[i].mNoteTrans.gameObject.AddComponent<DestroyMe>();
			Rigidbody rb = mNotes[i].mNoteTrans.gameObject.AddComponent<Rigidbody>();
			iTween.FadeTo( mNotes[i].mNoteTrans.gameObject, 0.0f, 0.5f);
			rb.velocity = new Vector3( Random.Range(-5.0f,5.0f), Random.Range(5.0f,10.0f) );
			rb.angularVelocity = new Vector3( 0, 0, Random.Range(-3.0f,3.0f) );
		}
		mNotes.Clear();
		
		nStreak = 0;
		fNoteDelay = NOTE_CLEAR_DELAY;
		nNoteDelayIndex = 0;
		
		BnLeft.SetActiveRecursively(false);
		BnBGLeft.SetActiveRecursively(false);
		BnRight.SetActiveRecursively(false);
		BnBGRight.SetActiveRecursively(false);
		BnStar.SetActiveRecursively(false);
		BnBGStar.SetActiveRecursively(false);
		BnRing.SetActiveRecursively(false);
		
		if(inSendMessage && mMsgReceiver)
		{
			mMsgReceiver.SendMessage("ClearNotes");
		}
	}
	
	public void SetTier( eTier inVal )
	{
		// Values outside eTier0 to eTier3 are ignored, and so are all changes while paused.
		if(inVal >= eTier.eTier0 && inVal < eTier.eTierMax && !bPaused)
		{
			eCurTier = inVal;
		}
	}
	
	public eTier GetCurTier()
	{
		return eCurTier;
	}
	
	private void UpdateStreak( int inVal )
	{
        // Tiers change only while no device is connected.
        if (!DeviceManager.Instance.IsConnected())
		{
			if(inVal > 0)
			{
				nStreakCount += inVal;
				// Only tier 1 and tier 2 get promoted: 4 hits in a row at tier 1 or 6 at tier 2
				// move up one tier and restart the count.
				if(eCurTier == eTier.eTier1 && nStreakCount >= nTier1StreakTarget)
				{
					SetTier(eTier.eTier2);
					nStreakCount = 0;
				}
				else if(eCurTier == eTier.eTier2 && nStreakCount >= nTier2StreakTarget)
				{
					SetTier(eTier.eTier3);
					nStreakCount = 0;
				}
			}
			else
			{
				// A miss drops one tier but never below tier 1, so tier 3 goes to 2, tier 1 stays
				// at 1, and tier 0 goes to -1, which is clamped up to tier 1.
				eTier nextTier = eCurTier - 1;
				if(nextTier <= eTier.eTier1)
				{
					nextTier = eTier.eTier1;
				}
				SetTier(nextTier);
				nStreakCount = 0;
			}
		}
	}
	
	public void SetTierStreak( int inVal )
	{
		nStreakCount = inVal;
	}
}
