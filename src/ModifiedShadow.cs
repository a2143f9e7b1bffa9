/*
 * Adapts Unity's Shadow to a list-based hook. ModifyMesh copies the mesh as a triangle vertex
 * stream into a pooled list and lets a subclass's ModifyVertices edit or extend it. It then
 * rebuilds the mesh from the list; the base ModifyVertices does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModifiedShadow : Shadow
{
    public override void ModifyMesh(VertexHelper vh)
    {
        if (!this.IsActive())
        {
            return;
        }
        List<UIVertex> list = ListPool<UIVertex>.Get();
        vh.GetUIVertexStream(list);
        this.ModifyVertices(list);
        // Clear then AddUIVertexTriangleStream replaces the mesh with the edited list; this must
        // happen before Release, which clears the list.
        vh.Clear();
        vh.AddUIVertexTriangleStream(list);
        ListPool<UIVertex>.Release(list);
    }

    public virtual void ModifyVertices(List<UIVertex> verts)
    {
    }
}
