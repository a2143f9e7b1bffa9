/*
 * Recolors a UI graphic's vertices with a two-colour linear gradient along X or Y. One pass over
 * the vertex stream finds the extent along the chosen axis. A second pass sets each vertex colour
 * from its normalized position, shifted by Offset, so the low edge gets EndColor and the high edge
 * StartColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
    [SerializeField]
    private Color32 StartColor = Color.white;

    [SerializeField]
    private Color32 EndColor = Color.black;

    [SerializeField]
    public Gradient.Type GradientType;

    [SerializeField]
    [Range(-1.5f, 1.5f)]
    public float Offset;

    public override void ModifyMesh(VertexHelper helper)
    {
        // The empty-mesh check guarantees list[0] exists for seeding the bounds.
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }
        List<UIVertex> list = new List<UIVertex>();
        // The stream form (six vertices per quad) is used only to find the bounds; the colours are
        // written to the helper's own vertices.
        helper.GetUIVertexStream(list);
        int count = list.Count;
        switch (GradientType)
        {
            case Gradient.Type.Horizontal:
                {
                    float minX = list[0].position.x;
                    float maxX = list[0].position.x;
                    // Seeding min and max from list[0] lets the else-if skip the min test whenever
                    // a value sets a new max.
                    for (int i = count - 1; i >= 1; i--)
                    {
                        float x = list[i].position.x;
                        if (x > maxX)
                        {
                            maxX = x;
                        }
                        else
                        {
                            if (x < minX)
                            {
                                minX = x;
                            }
                        }
                    }
                    float scaleX = 1f / (maxX - minX);
                    UIVertex vertexX = default(UIVertex);
                    for (int i = 0; i < helper.currentVertCount; i++)
                    {
                        helper.PopulateUIVertex(ref vertexX, i);
                        // Color32.Lerp clamps t to [0, 1]; with minX 0, maxX 100, x 25 and Offset
                        // 0.25, t = 0.25 − 0.25 = 0, giving pure EndColor.
                        vertexX.color = Color32.Lerp(EndColor, StartColor, (vertexX.position.x - minX) * scaleX - Offset);
                        helper.SetUIVertex(vertexX, i);
                    }
                    break;
                }
            case Gradient.Type.Vertical:
                {
                    float minY = list[0].position.y;
                    float maxY = list[0].position.y;
                    for (int i = count - 1; i >= 1; i--)
                    {
                        float y = list[i].position.y;
                        if (y > maxY)
                        {
                            maxY = y;
                        }
                        else
                        {
                            if (y < minY)
                            {
                                minY = y;
                            }
                        }
                    }
                    float scaleY = 1f / (maxY - minY);                    
                    UIVertex vertexY = default(UIVertex);
                    for (int i = 0; i < helper.currentVertCount; i++)
                    {
                        helper.PopulateUIVertex(ref vertexY, i);
                        vertexY.color = Color32.Lerp(EndColor, StartColor, (vertexY.position.y - minY) * scaleY - Offset);
                        helper.SetUIVertex(vertexY, i);
                    }
                    break;
                }
        }
    }

    public enum Type
    {
        /// <summary>
        /// Vertical is the enum's zero value, so GradientType defaults to it.
        /// </summary>
        Vertical,
        Horizontal
    }
}
