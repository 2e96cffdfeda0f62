/*
 * Draws orange wireframe gizmo boxes for the renderer bounds of a transform and, recursively, of
 * every descendant. DrawBoundsOfHierarchy draws the given item and then passes it to
 * DrawBoundsOfChildren, which walks the children depth-first and calls DrawBounds on each.
 * DrawBounds builds a box from a renderer's world bounding box, places it through relativeFrom and
 * draws its twelve edges. The methods are static and keep no state.
 */
using UnityEngine;

[AddComponentMenu("Utilities/BoundingBoxDisplay")]
public class BoundingBoxDisplay : MonoBehaviour {
    
    public static void DrawBoundsOfHierarchy (Transform relativeFrom, Transform item)
    {
       DrawBounds(relativeFrom, item);
       DrawBoundsOfChildren(relativeFrom, item);
    }
    
    public static void DrawBoundsOfChildren (Transform relativeFrom, Transform item)
    {
        // display all child boundses
        foreach(Transform child in item) {
            // Children without a renderer draw nothing but are still recursed into, so renderers
            // below them are shown.
            DrawBounds(relativeFrom, child);
            DrawBoundsOfChildren(relativeFrom, child);
        }
    }
    
    public static void DrawBounds (Transform relativeFrom, Transform item)
    {
        if (item.renderer)
        {
            Vector3 min = item.renderer.bounds.min;
            Vector3 max = item.renderer.bounds.max;
            // The world minimum corner is made relative to the root's position and then treated as
            // a local point of relativeFrom, so the box follows relativeFrom's position, rotation
            // and scale.
            Vector3 projectedMin = relativeFrom.TransformPoint(min - item.root.position);
            
            // Each edge vector is the box extent along one axis, rotated but not scaled by
            // relativeFrom: v1 spans x, v2 spans y and v3 spans z.
            Vector3 v1 = relativeFrom.rotation * new Vector3(max.x-min.x,0,0);
            Vector3 v2 = relativeFrom.rotation * new Vector3(0,max.y-min.y,0);
            Vector3 v3 = relativeFrom.rotation * new Vector3(0,0,max.z-min.z);
            Vector3 projectedMax = projectedMin + v1 + v2 + v3;
            Color borderColor = new Color(1, 0.8f, 0.4f);
            
            Gizmos.color = borderColor;
            // These four edges outline the face through projectedMin that spans v1 and v3.
            Gizmos.DrawLine(projectedMin, projectedMin + v1);
            Gizmos.DrawLine(projectedMin + v1, projectedMin + v1 + v3);
            Gizmos.DrawLine(projectedMin + v1 + v3, projectedMin + v3);
            Gizmos.DrawLine(projectedMin + v3, projectedMin);

            // These four edges outline the matching face through projectedMax.
            Gizmos.DrawLine(projectedMax, projectedMax - v1);
            Gizmos.DrawLine(projectedMax - v1, projectedMax - v1 - v3);
            Gizmos.DrawLine(projectedMax - v1 - v3, projectedMax - v3);
            Gizmos.DrawLine(projectedMax - v3, projectedMax);
            
            // These four edges run along v2 and join the two faces.
            Gizmos.DrawLine(projectedMin, projectedMin + v2);
            Gizmos.DrawLine(projectedMin + v1, projectedMin + v1 + v2);
            Gizmos.DrawLine(projectedMin + v1 + v3, projectedMin + v1 + v2 + v3);
            Gizmos.DrawLine(projectedMin + v3, projectedMin + v2 + v3);
        }
    }
}
