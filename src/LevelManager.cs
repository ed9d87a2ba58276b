/*
 * Coordinates a level's objects by sending pause and unpause requests from static events either to
 * every registered object or only to time-tracking ones, moving shadow objects under registered
 * transforms each frame, and holding recorded step data. The constructor clears the four static
 * events and then subscribes this instance, so the Event_ methods reach only the most recently
 * constructed manager. Shadow work is skipped when the runtime type is exactly StoreLevelManager.
 * GojiData pairs seconds with steps and turns a list of them into hashtables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : IMonoBehaviours
{
    protected const int nTimeDifference = 10;

    protected Game theGame;

    protected List<IGovernObjects> theObjectsInLevel;

    protected ArrayList theGojiRecordedData;
    protected int nStartTime;
    /// <summary>
    /// Starts at -nTimeDifference, which is -10, until SetupTimeForGojiData overwrites it.
    /// </summary>
    protected int nLastTime = -nTimeDifference;
    protected int nLastStepCount;

    public Vector3 theLightPosition = new Vector3(0, 5, 0);

    private bool bShadowsOn;

    private Vector3 vTargetPos;
    /// <summary>
    /// These four lists run in parallel: index i in each belongs to the same registered target, so
    /// entries must be added to all of them together.
    /// </summary>
    private List<Transform> shadowTargets = new List<Transform>();

    private List<Transform> shadowProjectors = new List<Transform>();

    private List<Transform> shadowTri = new List<Transform>();

    private List<float> shadowTriOffsets = new List<float>();

    private delegate void LevelManagerHandlerNoParameters();

    private static event LevelManagerHandlerNoParameters theEventPause;
    private static event LevelManagerHandlerNoParameters theEventUnPause;

    private static event LevelManagerHandlerNoParameters theEventPauseTime;
    private static event LevelManagerHandlerNoParameters theEventUnPauseTime;

    public System.Collections.ArrayList GetGojiRecord { get { return theGojiRecordedData; } }

    public LevelManager(Game Game)
    {
        theGame = Game;

        theObjectsInLevel = new List<IGovernObjects>();
        theGojiRecordedData = new ArrayList();

        // Nulling the static events drops the handlers of any earlier manager before this instance
        // subscribes.
        theEventPause = null;
        theEventUnPause = null;
        theEventPauseTime = null;
        theEventUnPauseTime = null;

        theEventPause += new LevelManagerHandlerNoParameters(PauseGame);
        theEventUnPause += new LevelManagerHandlerNoParameters(UnPauseGame);

        theEventPauseTime += new LevelManagerHandlerNoParameters(PauseTime);
        theEventUnPauseTime += new LevelManagerHandlerNoParameters(UnPauseTime);
    }

    public virtual void Start()
    {
    }

    public virtual void Awake()
    {
    }

    public virtual void Update()
    {
        ShadowUpdate();
    }

    public virtual void FixedUpdate()
    {
    }

    public virtual void OnGUI()
    {
        ShadowOnGUI();
    }

    public virtual void Reset()
    {
    }


    public void RegisterTransformForShadow(Transform target, float fSize, float fLocalY)
    {
        // This is an exact type comparison, so subclasses of StoreLevelManager still get shadows.
        if (this.GetType() != typeof(StoreLevelManager))
        {
            // A repeated registration is ignored, which keeps the parallel lists the same length.
            if (!shadowTargets.Contains(target))
            {
                shadowTargets.Add(target);
                shadowProjectors.Add(((GameObject)UnityEngine.Object.Instantiate(ResourceCache.Load("Prefabs/Effects/ShadowProjector"))).transform);
                shadowProjectors[shadowProjectors.Count - 1].position = theLightPosition;
                shadowTri.Add(((GameObject)UnityEngine.Object.Instantiate(ResourceCache.Load("Prefabs/Effects/ShadowTri"))).transform);
                shadowTri[shadowTri.Count - 1].localScale = new Vector3(fSize, fSize, fSize);
                // The shadow height is stored as an absolute world y fixed at registration time.
                // For example, a target at y=2 with fLocalY=-0.5 keeps its shadow at 1.5 even if
                // the target later moves up or down.
                shadowTriOffsets.Add(target.position.y + fLocalY);
                shadowProjectors[shadowProjectors.Count - 1].gameObject.active = false;
            }
        }
    }

    public void ShadowUpdate()
    {
        if (this.GetType() != typeof(StoreLevelManager))
        {

            for (int i = 0; i < shadowTargets.Count; i++)
            {
                // With shadows on, each projector aims at its target. Otherwise the triangle
                // follows the target's x and z at the stored height.
                if (bShadowsOn)
                {
                    shadowProjectors[i].LookAt(shadowTargets[i]);
                }
                else
                {
                    vTargetPos = shadowTargets[i].position;
                    shadowTri[i].position = new Vector3(vTargetPos.x, shadowTriOffsets[i], vTargetPos.z);
                }
            }
        }
    }

    public void ShadowOnGUI()
    {
    }


    public void PauseGame()
    {
        for (int i = 0; i < theObjectsInLevel.Count; i++)
        {
            theObjectsInLevel[i].Pause();
        }
    }

    public void PauseTime()
    {
        for (int i = 0; i < theObjectsInLevel.Count; i++)
        {
            // Only objects whose type is exactly TrackTimeForMode are paused, and null entries are
            // skipped.
            if (theObjectsInLevel[i] != null && typeof(TrackTimeForMode) == theObjectsInLevel[i].GetType())
                theObjectsInLevel[i].Pause();
        }
    }

    public void UnPauseGame()
    {
        for (int i = 0; i < theObjectsInLevel.Count; i++)
        {
            theObjectsInLevel[i].UnPause();
        }
    }

    public void UnPauseTime()
    {
        for (int i = 0; i < theObjectsInLevel.Count; i++)
        {
            if (theObjectsInLevel[i] != null && typeof(TrackTimeForMode) == theObjectsInLevel[i].GetType())
                theObjectsInLevel[i].UnPause();
        }
    }

    public static void Event_PauseGame()
    {
        // The null check covers the case where no manager has been constructed yet, so nothing has
        // subscribed.
        if (theEventPause != null)
            theEventPause();
    }

    public static void Event_UnPauseGame()
    {
        if (theEventUnPause != null)
            theEventUnPause();
    }

    public static void Event_PauseTime()
    {
        if (theEventPauseTime != null)
            theEventPauseTime();
    }

    public static void Event_UnPauseTime()
    {
        if (theEventUnPauseTime != null)
            theEventUnPauseTime();
    }

    public void SetupTimeForGojiData(int nInitialTime)
    {
        // The start time and the last time both begin at the same initial value.
        nLastTime = nInitialTime;

        nStartTime = nLastTime;
    }
}

public struct GojiData
{
    public int nSeconds;
    public int nSteps;

    public GojiData(int nSeconds, int nSteps)
    {
        this.nSeconds = nSeconds;
        this.nSteps = nSteps;
    }

    /// <summary>
    /// Each element is cast to GojiData, so an element of any other type throws
    /// InvalidCastException. Order is preserved, and an empty input gives an empty list.
    /// </summary>
    public static ArrayList SetDataForSchema(ArrayList theData)
    {
        ArrayList theReturnData = new ArrayList();

        for (int i = 0; i < theData.Count; i++)
        {
            Hashtable hash = new Hashtable();
            hash.Add("seconds", ((GojiData)theData[i]).nSeconds);
            hash.Add("steps", ((GojiData)theData[i]).nSteps);

            theReturnData.Add(hash);
        }

        return theReturnData;
    }
}
