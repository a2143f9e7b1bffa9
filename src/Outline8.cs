/*
 * Draws an eight-direction outline: one tinted copy of the mesh is offset by effectDistance toward
 * each cell of a 3×3 grid except the centre. The untouched original ends in the last block, so it
 * renders on top.
 */
using System.Collections.Generic;
using UnityEngine;

public class Outline8 : ModifiedShadow
{
    public override void ModifyVertices(List<UIVertex> verts)
    {
        if (!this.IsActive())
        {
            return;
        }
        // Eight shadow copies plus the original need nine times the vertex count.
        int neededCapacity = verts.Count * 9;
        if (verts.Capacity < neededCapacity)
        {
            verts.Capacity = neededCapacity;
        }
        int count = verts.Count;
        int start = 0;
        for (int i = -1; i <= 1; i++)
        {
            for (int j = -1; j <= 1; j++)
            {
                // Skips (0, 0); for example, i = -1 and j = 1 shifts one copy left by
                // effectDistance.x and up by effectDistance.y.
                if (i != 0 || j != 0)
                {
                    int end = start + count;
                    this.ApplyShadow(verts, this.effectColor, start, end, this.effectDistance.x * i, this.effectDistance.y * j);
                    start = end;
                }
            }
        }
    }
}
