/*
 * Immediate-mode line drawing for OnGUI. Every line, ray and box ends in the full DrawLine
 * overload, which stretches and rotates one shared 1x1 texture through GUI.matrix. The shorter
 * overloads only fill in GUI.contentColor and a width of 1.
 */
using UnityEngine;

public class Drawing
{
    public static Texture2D lineTex;

    /// <summary>
    /// The four rays run edge to edge, each starting where the previous one ended, and all share
    /// the same optional rotation about rotationCenter.
    /// </summary>
    public static void DrawBox(Vector2 center,Vector2 size,Color color, Vector2? rotationCenter=null, float rotation = 0)
    {
        float h_w = size.x / 2;
        float h_h = size.y / 2;

        Drawing.DrawRay(center + new Vector2(-h_w, h_h), new Vector2(2 * h_w, 0), color, rotationCenter, rotation);
        Drawing.DrawRay(center + new Vector2(h_w, h_h), new Vector2(0, -2 * h_h), color, rotationCenter, rotation);
        Drawing.DrawRay(center + new Vector2(h_w, -h_h), new Vector2(-2 * h_w, 0), color, rotationCenter, rotation);
        Drawing.DrawRay(center + new Vector2(-h_w, -h_h), new Vector2(0, 2 * h_h), color, rotationCenter, rotation);
    }
   static public void DrawLine(Rect rect)
    {
        DrawLine(rect,GUI.contentColor);
    }
    static public void DrawLine(Rect rect,Color color)
    {
        DrawLine(rect, color,1);
    }
    static public void DrawLine(Rect rect,float width)
    {
        DrawLine(rect, GUI.contentColor, width);
    }
    static public void DrawLine(Rect rect,Color color,float width)
    {
        // Draws the rect's diagonal from (x, y) to (x + width, y + height), not its outline.
        DrawLine(new Vector2(rect.x, rect.y), new Vector2(rect.x + rect.width, rect.y + rect.height), color, width);
    }
    static public void DrawLine(Vector2 pointA, Vector2 pointB)
    {
        DrawLine(pointA, pointB, GUI.contentColor, 1);
    }

    static public void DrawRay(Vector2 pointA, Vector2 ray, Vector2? rotationCenter = null, float rotation = 0)
    {
        Drawing.DrawLine(pointA, pointA + ray, GUI.contentColor, 1, rotationCenter, rotation);
    }
    static public void DrawRay(Vector2 pointA, Vector2 ray, Color color,Vector2? rotationCenter = null, float rotation = 0)
    {
        Drawing.DrawLine(pointA, pointA + ray, color, 1, rotationCenter, rotation);
    }



    static public void DrawLine(Vector2 pointA, Vector2 pointB, Color color)
    {
        DrawLine(pointA, pointB, color, 1);
    }
    static public void DrawLine(Vector2 pointA, Vector2 pointB, float width)
    {
        DrawLine(pointA, pointB, GUI.contentColor, width);
    }
    static public void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width, Vector2? rotationCenter = null, float rotation = 0)
    {
        // Lines shorter than 0.001 are skipped before any GUI state is touched; the texture is
        // created on first use and then reused.
        if ((pointA - pointB).magnitude < 0.001f)
        {
            return;

        }

        Matrix4x4 matrixBackup = GUI.matrix;
        if (!lineTex)
        {
            lineTex = new Texture2D(1, 1);
        }
        Color savedColor = GUI.color;
        GUI.color = color;
        // Vector3.Angle is unsigned, 0 to 180, so the sign is restored from the y order: from
        // (0,0) to (10,10) gives 45 degrees, and from (0,10) to (10,0) gives -45.
        float angle = Vector3.Angle(pointB - pointA, Vector2.right);

        if (pointA.y > pointB.y)
        {
            angle = -angle;
        }
        // The unit texel is stretched to the line's length and thickness, then turned to its angle
        // about pointA, then optionally turned about rotationCenter; scaling about the half-pixel
        // pivot spreads the thickness evenly above and below the texel's middle.
        GUIUtility.ScaleAroundPivot(new Vector2((pointB - pointA).magnitude, width), new Vector2(pointA.x, pointA.y + 0.5f));
        GUIUtility.RotateAroundPivot(angle, pointA);

        if (rotationCenter != null)
            GUIUtility.RotateAroundPivot(rotation, rotationCenter.Value);

        GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);

        // GUI.matrix and GUI.color are restored so later GUI calls in the same OnGUI pass are
        // unaffected.
        GUI.matrix = matrixBackup;
        GUI.color = savedColor;
    }
}
