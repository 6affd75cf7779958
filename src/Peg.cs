/*
 * A single peg on the board that registers with the IPegGroupManager above it in the hierarchy and
 * forwards each collision to it. The manager decides state changes. This class holds the integer
 * State and raises StateChanged whenever it changes, and when a non-solid peg reaches Disabled it
 * turns off its collider and hides its non-particle children. The inspector field m_type is copied
 * into Type in Awake and on every Update, and setting Type also resets State to the type's value.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class Peg : MonoBehaviour
{
    public PegType m_type = PegType.Solid;

    private IPegGroupManager pegManager;
    private ObjectCollideAndSound collideAndSound;
    private MeshRenderer pegBody;

    public event EventHandler StateChanged;
    private int _state;
    private PegSide oldSide;
    private PegShadowType oldShadowType;
    private PegType type;

    private void Awake()
    {
        collideAndSound = GetComponent<ObjectCollideAndSound>();
        PartialAwake();
    }

    private void Start()
    {
        // The manager's AddPeg adds this peg to its list and resets its state and material.
        pegManager = GetComponentInParent<IPegGroupManager>();
        pegBody = GetComponentInChildren<MeshRenderer>();
        if (pegManager != null)
        {
            pegManager.AddPeg(this);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Coin coin = collision.gameObject.GetComponent<Coin>();

        // A class instance's this cannot be passed by ref, so a local copy of the reference is
        // passed; the coin is null when the other body has no Coin.
        var peg = this;
        if (pegManager != null)
        {
            pegManager.BumpPeg(ref peg, coin);
        }
    }

    private void OnEnable()
    {
        // The handler is attached only while the peg is enabled, so state changes made while it is
        // disabled do not hide it.
        StateChanged += Peg_StateChanged;
    }

    private void OnDisable()
    {
        StateChanged -= Peg_StateChanged;
    }

    private void Update()
    {
        PartialUpdate();
    }

    public void SetAudio(SmartAudio a)
    {
        collideAndSound.SetAudio(a);
    }

    public void ResetAudio()
    {
        collideAndSound.Reset();
    }

    public PegType Type
    {
        get
        {
            return type;
        }
        set
        {
            // Setting a new type also writes it to the inspector field and resets State to the
            // type's numeric value, which raises StateChanged if the value differs.
            if (type != value)
            {
                m_type = value;
                type = value;
                State = (int)m_type;
            }
        }
    }

    public int State
    {
        get
        {
            return _state;
        }
        set
        {
            // Assigning the same value again raises no event.
            if (_state != value)
            {
                _state = value;
                OnStateChanged(EventArgs.Empty);
            }
        }
    }

    protected virtual void OnStateChanged(EventArgs e)
    {
        if (StateChanged != null)
        {
            StateChanged(this, e);
        }
    }

    private void Peg_StateChanged(object sender, EventArgs e)
    {
        // Children holding a ParticleSystem stay active; every other child is hidden.
        if (Type != PegType.Solid && State == (int)PegState.Disabled)
        {
            Collider2D collider = GetComponent<Collider2D>();
            collider.enabled = false;

            for (int i = 0 ; i < transform.childCount ; i++)
            {
                Transform child = transform.GetChild(i);
                ParticleSystem particleSystem = child.GetComponent<ParticleSystem>();
                if (!particleSystem)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }

    public void UpdateSharedMaterial(Material material)
    {
        if (pegBody)
        {
            pegBody.sharedMaterial = material;
        }
    }

    private void PartialAwake()
    {
        if (Type != m_type)
        {
            Type = m_type;
        }
    }

    private void PartialUpdate()
    {
        // Polls every frame, so an m_type changed from the inspector or other code takes effect on
        // the next Update and resets State.
        if (Type != m_type)
        {
            Type = m_type;
        }
    }
}
