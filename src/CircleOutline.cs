/*
 * Draws a multi-ring outline by repeating the mesh at sample points on concentric ellipses around
 * the original. ModifiedShadow supplies the triangle vertex list, and each sample adds a shifted,
 * tinted copy through Shadow.ApplyShadow. Ring i sits at i/circleCount of effectDistance, and each
 * ring has more samples than the one inside it. The three setters clamp their value and mark the
 * graphic's vertices dirty so the mesh is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

public class CircleOutline : ModifiedShadow
{
    [SerializeField]
    private int m_circleCount = 2;

    [SerializeField]
    private int m_firstSample = 4;

    [SerializeField]
    private int m_sampleIncrement = 2;

    public int circleCount
    {
        get
        {
            return this.m_circleCount;
        }
        set
        {
            this.m_circleCount = Mathf.Max(value, 1);
            
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }
    }

    public int firstSample
    {
        get
        {
            return this.m_firstSample;
        }
        set
        {
            this.m_firstSample = Mathf.Max(value, 2);
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }
    }

    public int sampleIncrement
    {
        get
        {
            return this.m_sampleIncrement;
        }
        set
        {
            this.m_sampleIncrement = Mathf.Max(value, 1);
            if (this.graphic != null)
            {
                this.graphic.SetVerticesDirty();
            }
        }
    }

    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!this.IsActive())
        {
            return;
        }
        // Arithmetic-series sum of the per-ring sample counts: with 2 rings, first 4 and increment
        // 2, it gives (8 + 2) * 2 / 2 = 10, which is 4 + 6.
        int totalSamples = (this.m_firstSample * 2 + this.m_sampleIncrement * (this.m_circleCount - 1)) * this.m_circleCount / 2;
        // Each sample adds one full copy of the mesh, and the original stays too; 6 vertices with
        // 10 samples need 6 * 11 = 66 slots, set in one step.
        int neededCapacity = verts.Count * (totalSamples + 1);
        if (verts.Capacity < neededCapacity)
        {
            verts.Capacity = neededCapacity;
        }
        int count = verts.Count;
        int start = 0;
        int sampleCount = this.m_firstSample;
        float stepX = this.effectDistance.x / this.circleCount;
        float stepY = this.effectDistance.y / this.circleCount;
        for (int i = 1; i <= this.m_circleCount; i++)
        {
            float x = stepX * i;
            float y = stepY * i;
            float angleStep = Mathf.PI * 2f / sampleCount;
            // Odd rings start half a step around, so samples on neighbouring rings interleave;
            // with 4 samples, ring 1 starts at 45 degrees and ring 2 at 0.
            float angle = (i % 2) * angleStep * 0.5f;
            for (int j = 0; j < sampleCount; j++)
            {
                int end = start + count;
                // ApplyShadow turns [start, end) into the offset shadow and appends an unshifted
                // copy, so advancing start to end keeps shadowing the newest original, which ends
                // up drawn last; x·cos and y·sin trace an ellipse with radii x and y.
                this.ApplyShadow(verts, this.effectColor, start, end, x * Mathf.Cos(angle), y * Mathf.Sin(angle));
                start = end;
                angle += angleStep;
            }
            sampleCount += this.m_sampleIncrement;
        }
    }
}
