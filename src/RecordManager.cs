/*
 * Records and rewinds the recent state of registered objects. RecordCoroutine pushes one
 * RecordData per registered object onto a single stack every m_recordStep seconds, tagged with a
 * step counter. BackInTime stops recording and runs BackCoroutine, which slows time to 0 with
 * camera and post-process effects, then pops records step by step, gliding objects back and
 * replaying their setters. Afterwards it restores physics, time and recording. QuickPause and
 * MakeAPause briefly drop timeScale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Cinemachine;

public class RecordManager : MonoBehaviour
{
    // SINGLETON
    private static RecordManager _instance;

    // INSTANCE ACCESS
    public static RecordManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RecordManager>();
                if (_instance == null)
                {
                    // If no instance found, create a new GameObject with RecordManager component
                    _instance = new GameObject("YOU FORGET TO ADD A RECORD MANAGER").AddComponent<RecordManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// The newest records are on top, and records from all objects are interleaved. In this class,
    /// records are only removed by popping during a rewind.
    /// </summary>
    private Stack<RecordData> m_TimeStack = new Stack<RecordData>();

    private List<IRecordableObject> m_RecordedObjects = new List<IRecordableObject>();

    /// <summary>
    /// Steps still to undo in the current rewind.
    /// </summary>
    private int m_LeftSteps = 0;
    private int m_CurrentStep = 0;

    [SerializeField]
    private float m_recordStep = 0.2f;

    /// <summary>
    /// Rewind speed factor. With the defaults each step replays in 0.2 / 10 = 0.02 s of real time.
    /// </summary>
    [SerializeField]
    private float m_ReplaySpeed = 10;

    

    public bool FossBinal
    {
        get { return m_IsFossBinal; }
    }

    [SerializeField]
    Volume m_RewindEffect;

    CinemachineBrain m_CineBrain;

    [SerializeField]
    private AudioClip m_RewindSound;

    private bool m_IsFossBinal = false;

    public void RegisterRecordableObject(IRecordableObject recordObj)
    {
        // The Contains check prevents duplicates, so an object is never recorded twice in one
        // step.
        if (!m_RecordedObjects.Contains(recordObj))
        {
            m_RecordedObjects.Add(recordObj);
        }
    }

    public void UnregisterRecordableObject(IRecordableObject recordObj)
    {
        m_RecordedObjects.Remove(recordObj);
    }

    private void EnablePhysics()
    {
        foreach (IRecordableObject o in m_RecordedObjects)
        {
            GameObject go = o.GetGameObject();

            // Only objects with a Rigidbody are changed, and each of them is also expected to have
            // a Collider.
            Rigidbody rb = go.GetComponent<Rigidbody>();

            if(rb != null)
            {
                go.GetComponent<Collider>().isTrigger = false;
                rb.isKinematic = false;
            }
        }
    }
    private void DisablePhysics()
    {
        foreach (IRecordableObject o in m_RecordedObjects)
        {
            GameObject go = o.GetGameObject();

            Rigidbody rb = go.GetComponent<Rigidbody>();

            if (rb != null)
            {
                go.GetComponent<Collider>().isTrigger = true;
                rb.isKinematic = true;
            }
        }
    }

    private void Awake()
    {
        Application.targetFrameRate = 60;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Resets the stored rewind count at each start. BackCoroutine writes the running count
        // here.
        PlayerPrefs.SetInt("rewind", 0);
        StartCoroutine("RecordCoroutine");
        m_CineBrain = Camera.main.GetComponent<CinemachineBrain>();

        m_CineBrain.m_UpdateMethod = CinemachineBrain.UpdateMethod.SmartUpdate;
    }

    private IEnumerator RecordCoroutine()
    {
        while (true)
        {
            
            // The counter is raised before pushing, so the first records carry step 1.
            m_CurrentStep++;
            foreach(IRecordableObject o in m_RecordedObjects)
            {
                m_TimeStack.Push(o.GetRecordData(m_CurrentStep));
            }

            yield return new WaitForSeconds(m_recordStep);
        }
    }
    private int m_NbRewind = 0;
    private IEnumerator BackCoroutine()
    {
        m_NbRewind++;
        PlayerPrefs.SetInt("rewind", m_NbRewind);



        // SLOW DOWN
        float slowSpeed = 0.03f;
        MusicManager.Instance.SetLowpass(true, 0.3f);
        SoundController.Instance.PlaySound2D(m_RewindSound, Camera.main.gameObject);

        CinemachineVirtualCamera cam = m_CineBrain.ActiveVirtualCamera as CinemachineVirtualCamera;
        // Lowers timeScale by 0.03 per real frame, which takes about 34 frames from 1. The FOV
        // narrows from 35 to 25 and the effect weight rises to 0.5 as time slows.
        while(Time.timeScale > 0)
        {
            if (Time.timeScale - slowSpeed > 0)
                Time.timeScale -= slowSpeed;
            else
                Time.timeScale = 0f;
            
            cam.m_Lens.FieldOfView = Mathf.Lerp(35, 25, 1 - Time.timeScale);
            m_RewindEffect.weight = Mathf.Lerp(0f, 0.5f, 1 - Time.timeScale);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }

 
        DisablePhysics();

        m_CineBrain.m_UpdateMethod = CinemachineBrain.UpdateMethod.LateUpdate;
        // Each pass pops records until it pops one from an earlier step. That step is the one
        // m_CurrentStep becomes after the decrement below.
        while(m_LeftSteps > 0)
        {
            int currentStep = m_CurrentStep;
            while (currentStep == m_CurrentStep && m_TimeStack.Count > 0)
            {
                RecordData info = m_TimeStack.Pop();
                
                // The IRecordableObject is found on the recorded GameObject, which glides back to
                // the recorded position before its setters replay the saved values.
                info.gameObject.GetComponent<IRecordableObject>().SmoothMove(info.position);
                foreach(ParameterSetter<int> setter in info.intSetter)
                {
                    setter.ResetDataParameter();
                    
                }
                foreach (ParameterSetter<float> setter in info.floatSetter)
                {
                    setter.ResetDataParameter();

                }
                foreach (ParameterSetter<Vector2> setter in info.Vector2Setter)
                {
                    setter.ResetDataParameter();

                }
                foreach (ParameterSetter<Vector3> setter in info.Vector3Setter)
                {
                    setter.ResetDataParameter();
                }

                currentStep = info.currentStep;
            }

            m_CurrentStep--;

            // When the history is used up, the step clamps to 0 and the remaining steps are
            // cleared, so the loop ends.
            if(m_CurrentStep <= 0)
            {
                m_CurrentStep = 0;
                m_LeftSteps = 0;
            }
            m_LeftSteps--;

            // The FOV widens by 2 per step below 35 and by 0.5 above, up to 60. The effect weight
            // rises by 0.1 per step, up to 1.
            if (cam.m_Lens.FieldOfView < 60)
                cam.m_Lens.FieldOfView += cam.m_Lens.FieldOfView < 35 ? 2 : 0.5f; // go faster up 35
            else
                cam.m_Lens.FieldOfView = 60;

            if (m_RewindEffect.weight < 1)
                m_RewindEffect.weight += 0.1f;
            else
                m_RewindEffect.weight = 1;

            // For example, a 3-second rewind is 15 steps at 0.02 s each, so it replays in 0.3 s of
            // real time.
            yield return new WaitForSecondsRealtime(m_recordStep / m_ReplaySpeed);
        }


        

        MusicManager.Instance.SetLowpass(false, 0.5f);
        float currentFov = cam.m_Lens.FieldOfView;
        // The effect weight falls by 0.1 every 0.02 s, and the FOV eases from its rewind value
        // back to 35 as it falls.
        while (m_RewindEffect.weight > 0)
        {
            m_RewindEffect.weight -= 0.1f;
            cam.m_Lens.FieldOfView = Mathf.Lerp(currentFov, 35, 1 - m_RewindEffect.weight);
            yield return new WaitForSecondsRealtime(0.02f);
        }

        m_RewindEffect.weight = 0;

        yield return new WaitForSecondsRealtime(0.3f); // waiting before re-enable

        // Physics, normal camera updates, time and recording resume only after the fade and a 0.3
        // s pause. New steps continue numbering from the rewound counter.
        EnablePhysics();

        m_CineBrain.m_UpdateMethod = CinemachineBrain.UpdateMethod.SmartUpdate;

        Time.timeScale = 1;

        StartCoroutine("RecordCoroutine");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void QuickPause()
    {
        MakeAPause(0.08f);
    }

    public void MakeAPause(float time)
    {
        // Time nearly freezes at 0.01 and returns to 1 after the given real time, which is 0.08 s
        // for QuickPause.
        Time.timeScale = 0.01f;
        StartCoroutine(ResetTimeScale(time));
    }

    private IEnumerator ResetTimeScale(float time)
    {
        yield return new WaitForSecondsRealtime(time);
        Time.timeScale = 1;
    }

    public void BackInTime(int steps)
    {
        m_LeftSteps = steps;
        // Recording must stop first, or new records would be pushed onto the stack while it is
        // being popped.
        StopCoroutine("RecordCoroutine");
        StartCoroutine("BackCoroutine");
    }

    public void BackInTimeSeconds(float seconds, bool fossBinal = false)
    {
        m_IsFossBinal = fossBinal;
        // Converts seconds to recorded steps. For example, 3 s divided by 0.2 rounds to 15 steps.
        BackInTime(Mathf.RoundToInt(seconds / m_recordStep));
    }
    
}
