/*
 * Slides the object's local x back and forth between m_minX and m_maxX. BeginWork and EndWork ramp
 * the speed up or down over 0.25 seconds with LeanTween value tweens. The sweep speed comes from
 * the range width and m_duration. Calls made while the object is inactive are remembered and
 * applied at once on the next OnEnable, with the latest call winning.
 */
using UnityEngine;

public class ObjectMove : MonoBehaviour, IBoardDynamicElement
{
    [SerializeField]
    private float m_minX = -0.5f;
    [SerializeField]
    private float m_maxX = 0.5f;
    [SerializeField]
    private float m_duration = 3;
    [SerializeField]
    private bool m_moveLeft = true;

    private float speed;
    private float startMovingSpeed;
    private float endMovingSpeed;
    private bool isMissedBeginWork;
    private bool isMissedEndWork;
    
    private bool isMovingLeft = true;


    public float Duration
    {
        get
        {
            return m_duration;
        }
        set
        {
            m_duration = value;
            // Setting Duration replaces the sweep speed that BeginWork ramps to, and the live
            // speed right away, even while stopped.
            speed = startMovingSpeed = CalculateSpeed();
        }
    }

    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }
    private void Awake()
    {
        // endMovingSpeed is never assigned, so it stays 0 and the element starts still until
        // BeginWork.
        startMovingSpeed = CalculateSpeed();
        isMovingLeft = m_moveLeft;
        Speed = endMovingSpeed;
    }
    private void Start()
    {
    }

    private void OnEnable()
    {
        // The missed target speed is applied directly, with no ramp; each work call clears the
        // other's flag, so at most one is set.
        if (isMissedBeginWork)
        {
            Speed = startMovingSpeed;
        }
        if (isMissedEndWork)
        {
            Speed = endMovingSpeed;
        }
        isMissedBeginWork = false;
        isMissedEndWork = false;
    }

    private void Update()
    {
        // Zero or negative speed leaves the position untouched.
        if (speed > 0)
        {
            Vector3 pos = transform.localPosition;

            // While isMovingLeft is set, x rises toward m_maxX; the clamp stops it at the bound
            // and the flag clears once it arrives.
            if (isMovingLeft)
            {
                if (pos.x < m_maxX)
                {
                    pos.x = Mathf.Clamp(pos.x + speed * Time.deltaTime, m_minX, m_maxX);
                    isMovingLeft = pos.x < m_maxX;
                }
                else
                {
                    isMovingLeft = false;
                }
            }
            else
            {
                if (pos.x > m_minX)
                {
                    pos.x = Mathf.Clamp(pos.x - speed * Time.deltaTime, m_minX, m_maxX);
                    // Reaching m_minX sets the flag again, turning the sweep back toward m_maxX.
                    isMovingLeft = pos.x <= m_minX;
                }
                else
                {
                    isMovingLeft = true;
                }
            }

            transform.localPosition = pos;            
        }
    }

    /// <summary>
    /// Speed covers |m_minX| + |m_maxX| in m_duration seconds; the defaults give (0.5 + 0.5) / 3 ≈
    /// 0.33 units per second. A non-positive duration yields 0, which halts Update.
    /// </summary>
    private float CalculateSpeed()
    {
        if (m_duration > 0)
        {
            return (Mathf.Abs(m_minX) + Mathf.Abs(m_maxX)) / m_duration;
        }
        return 0;
    }

    /// <summary>
    /// Tween callback; ratio is ignored.
    /// </summary>
    void UpdateSpeedCallback(float value, float ratio)
    {
        Speed = value;
    }

    public void BeginWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            isMissedBeginWork = true;
            isMissedEndWork = false;
            return;
        }
        // The ramp always starts from 0, so calling this while already moving drops the speed to 0
        // and builds it back up.
        float to = startMovingSpeed;
        float from = 0.0f;
        float animDuration = 0.25f;
        LeanTween.value(gameObject, UpdateSpeedCallback, from, to, animDuration);
    }

    public void EndWork()
    {
        if (!gameObject.activeInHierarchy)
        {
            isMissedBeginWork = false;
            isMissedEndWork = true;
            return;
        }
        // Speed ramps down from where it is, so a stopped element stays still.
        float from = speed;
        float to = 0.0f;
        float animDuration = 0.25f;
        LeanTween.value(gameObject, UpdateSpeedCallback, from, to, animDuration);
    }

    /// <summary>
    /// Always reports false.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return false;
        }
    }
}
