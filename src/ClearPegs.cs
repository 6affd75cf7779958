/*
 * Draws Vectrosity splines through the positions of a GameObject's children whose names start with
 * "p_", in child order, taking each point's width from that child's RectTransform width.
 * AnimatedLine builds its spline once in Start and draws only its first part, set by a 0 to 1
 * progress value that can also be changed through the serialized field. Spline rebuilds and
 * redraws its whole curve every LateUpdate, so it follows children that move. Each instance
 * registers an end cap under a name made unique with its instance ID.
 */
using System;
using System.Collections.Generic;
using Vectrosity;
using System.Linq;
using UnityEngine;

public class AnimatedLine : MonoBehaviour
{
    [SerializeField] private string m_lineName;
    [SerializeField] private Texture2D m_txrLine;
    [SerializeField] private Texture2D m_txrLineEndCap;
    [SerializeField, Range(0.0f, 1.0f)] private float m_progress;

    public VectorLine line;
    public Vector3 lineEndPosition;
    private List<Vector3> points;
    private List<float> widths;
    /// <summary>
    /// Starts at -1, outside the 0 to 1 range, so the assignment at the end of Start always differs
    /// and triggers the first draw.
    /// </summary>
    private float _progress = -1;
    private int segments = 250;

    /// <summary>
    /// Setting a new value mirrors it into the serialized field and redraws; assigning the current
    /// value does nothing.
    /// </summary>
    public float progress
    {
        get
        {
            return _progress;
        }

        set
        {
            if (_progress != value)
            {
                _progress = value;
                m_progress = value;
                ProgressChanged();
            }
        }
    }

    private void Start()
    {
        VectorLine.SetEndCap(
            m_lineName + "_endcup_" + GetInstanceID(),
            EndCap.Mirror,
            m_txrLine, m_txrLineEndCap);

        List<Vector3> linePoints = new List<Vector3>(segments + 1);

        line = new VectorLine(
            m_lineName,
            linePoints,
            12.0f,
            LineType.Continuous,
            Joins.Weld);

        widths = new List<float>();
        points = new List<Vector3>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (!child.name.StartsWith("p_"))
            {
                continue;
            }
            var rect = child.GetComponent<RectTransform>();
            points.Add(child.position);
            widths.Add(rect.rect.width);
        }

        line.MakeSpline(points.ToArray(), widths.ToArray());
        line.endCap = m_lineName + "_endcup_" + GetInstanceID();
        line.continuousTexture = true;
        line.smoothWidth = true;

        progress = m_progress;
    }

    /// <summary>
    /// Returns a rect of the transform's size scaled by lossyScale and centred on its position:
    /// size 100 by 50 at scale 2 centred at (300, 200) gives origin (200, 150) and size 200 by 100.
    /// </summary>
    private Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - (size * 0.5f), size);

    }

    /// <summary>
    /// Finds the spline point at the progress fraction, stores its position in lineEndPosition, and
    /// draws only from point 0 up to that point's index.
    /// </summary>
    private void ProgressChanged()
    {
        int pointNum = 0;
        lineEndPosition = line.GetPoint3D01(progress, out pointNum);
        line.drawStart = 0;
        line.drawEnd = pointNum;
        line.Draw3D();
    }

    /// <summary>
    /// Polls the serialized field each frame so changes made to it, such as from the Inspector,
    /// reach the line through the progress property.
    /// </summary>
    private void Update()
    {
        if (m_progress != progress)
        {
            progress = m_progress;
        }
    }
}

public class Spline : MonoBehaviour
{
    [SerializeField] private string m_lineName;
    [SerializeField] private Texture2D m_txrLine;
    [SerializeField] private Texture2D m_txrLineEndCap;

    public VectorLine line;
    private List<Vector3> points;
    private List<float> widths;
    private int segments = 100;


    private void Start()
    {
        VectorLine.SetEndCap(m_lineName + "_endcup_" + GetInstanceID(), EndCap.Mirror, m_txrLine, m_txrLineEndCap);

        List<Vector3> linePoints = new List<Vector3>(segments + 1);

        line = new VectorLine(m_lineName, linePoints, 12.0f, LineType.Continuous, Joins.Weld);

        widths = new List<float>();
        points = new List<Vector3>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (!child.name.StartsWith("p_"))
            {
                continue;
            }

            var rect = child.GetComponent<RectTransform>();
            points.Add(child.position);
            widths.Add(rect.rect.width);
        }

        line.MakeSpline(points.ToArray(), widths.ToArray());
        line.endCap = m_lineName + "_endcup_" + GetInstanceID();

        line.continuousTexture = true;
        line.smoothWidth = true;

        line.Draw3D();
    }

    /// <summary>
    /// Runs after Update so children moved during the frame are picked up; the point and width
    /// lists are cleared and refilled from scratch each time.
    /// </summary>
    void LateUpdate()
    {
        points.Clear();
        widths.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (!child.name.StartsWith("p_")) continue;
            var rect = child.GetComponent<RectTransform>();
            points.Add(child.position);
            widths.Add(rect.rect.width);
        }
        line.MakeSpline(points.ToArray(), widths.ToArray());

        line.Draw3D();
    }

    private Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        return new Rect((Vector2)transform.position - (size * 0.5f), size);
    }
}
