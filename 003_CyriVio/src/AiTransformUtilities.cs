/*
 * Transform and collider helpers, mostly extension methods. CopyCollider adds fresh colliders to a
 * GameObject, one for each mesh, box, sphere or capsule collider found on a source transform.
 * ResetTransform and CopyTransform set or copy position, rotation and scale, chosen by TRSFlags
 * bits. HasParent walks upward through ancestors, FindChildInHierarhy searches downward
 * depth-first, and FindAllChilds gathers matching components from every descendant. None of these
 * methods keeps state between calls.
 */
using UnityEngine;
using System.Collections.Generic;

public static  class AiTransformUtilities
{
    /// <summary>
    /// Each collider kind is checked on its own, so a source with both a box and a sphere collider
    /// gives go both; the result is true when at least one was copied. Only the first collider of
    /// each kind is read, and go keeps any colliders it already had.
    /// </summary>
    public static bool CopyCollider(this GameObject go, Transform target) {

        bool result = false;

        var meshCollider= target.GetComponent<MeshCollider>();
        var boxCollider= target.GetComponent<BoxCollider>();
        var sphereCollider = target.GetComponent<SphereCollider>();
        var capsleCollider = target.GetComponent<CapsuleCollider>();

        if (meshCollider != null) {
            MeshCollider cl = go.AddComponent<MeshCollider>();
            cl.convex = meshCollider.convex;
            cl.sharedMesh = meshCollider.sharedMesh;
            cl.sharedMaterial = meshCollider.sharedMaterial;
            result = true;
        }
        if (boxCollider != null)
        {
            BoxCollider cl = go.AddComponent<BoxCollider>();
            cl.center = boxCollider.center;
            cl.size = boxCollider.size;
            cl.sharedMaterial = boxCollider.sharedMaterial;
            result = true;
        }
        if (sphereCollider != null)
        {
            SphereCollider cl = go.AddComponent<SphereCollider>();
            cl.center = sphereCollider.center;
            cl.radius = sphereCollider.radius;
            cl.sharedMaterial = sphereCollider.sharedMaterial;
            result = true;
        }
        if (capsleCollider != null)
        {
            CapsuleCollider cl = go.AddComponent<CapsuleCollider>();
            cl.center = capsleCollider.center;
            cl.radius = capsleCollider.radius;
            cl.height = capsleCollider.height;
            cl.sharedMaterial = capsleCollider.sharedMaterial;
            result = true;
        }
        return result;
    }


    /// <summary>
    /// Each bit of copyOption selects one channel; the default TRS resets all three to local
    /// identity: zero position, no rotation and unit scale.
    /// </summary>
    public static  void ResetTransform(this Transform transform, TRSFlags copyOption= TRSFlags.TRS)
    {
        if ((copyOption & TRSFlags.T) != 0)
            transform.localPosition = Vector3.zero;

        if ((copyOption & TRSFlags.R) != 0)
            transform.localRotation = Quaternion.identity;

        if ((copyOption & TRSFlags.S) != 0)
            transform.localScale = Vector3.one;
    }

    public static void CopyTransform(this Transform transform, Transform target,TRSFlags copyOption= TRSFlags.TRS,Space space=Space.Self)
    {
        // Self copies the local values, so the result matches the target only relative to each
        // one's own parent; any other space copies position and rotation in world space.
        if (space == Space.Self)
        {
            if ((copyOption & TRSFlags.T) != 0)
                transform.localPosition = target.localPosition;
            if ((copyOption & TRSFlags.R) != 0)
                transform.localRotation = target.localRotation;
            if ((copyOption & TRSFlags.S) != 0)
                transform.localScale = target.localScale;
        }
        else
        {
            if ((copyOption & TRSFlags.T) != 0)
                transform.position = target.position;
            if ((copyOption & TRSFlags.R) != 0)
                transform.rotation = target.rotation;
            // Scale is copied as localScale even in world space, since a Transform has no settable
            // world scale.
            if ((copyOption & TRSFlags.S) != 0)
                transform.localScale = target.localScale;
        }

    }

    /// <summary>
    /// Starts at the direct parent, never the transform itself: the loop step reads the component
    /// before moving up, and the condition stops at the first ancestor that has one. Returns null
    /// when no ancestor has a T.
    /// </summary>
    public static T HasParent<T>(Transform transform) where T : Component
    {
        T result = null;
        for (var parent = transform.parent; parent != null && result == null; result = parent.GetComponent<T>(), parent = parent.parent) { }
        return result;
    }
    /// <summary>
    /// Returns the nearest ancestor's T for which match returns false; ancestors whose T makes
    /// match return true are skipped as if they had none, so the final return is reached only with
    /// null.
    /// </summary>
    public static T HasParent<T>(Transform transform, System.Func<T,bool> match) where T : MonoBehaviour
    {
        T result = null;

        for (var parent = transform.parent; parent != null; parent = parent.parent)
        {
            result = parent.GetComponent<T>();
            if (result != null)
            {
                if (match(result))
                {
                    result = null;
                }
                else
                {
                    return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Direct children are tried by name before any subtree is entered, then each child's subtree
    /// is searched in order; the first hit wins, and null comes back when nothing matches.
    /// </summary>
    public static Transform FindChildInHierarhy(this Transform transform, string name)
    {
       var ch= transform.FindChild(name);
        
        if(ch!=null)
            return ch;
        
        int count = transform.childCount;
        if (count == 0)
            return null;

        for (int i = 0; i < count; i++ )
        {
            ch = FindChildInHierarhy(transform.GetChild(i), name);
            if (ch != null) {
                return ch;
            }
                
        }
        return ch;
    }

    /// <summary>
    /// The root's own component is excluded. Every direct child's T is added before recursing, so
    /// the list holds one level, then each child's subtree in turn: with children A and B and a
    /// grandchild C under A, all carrying T, the result is A, B, C. Only one T per transform is
    /// taken.
    /// </summary>
    public static List<T> FindAllChilds<T>( Transform root) where T : Component
    {
        List<T> childs = new List<T>();
        int count = root.childCount;
        for (int i = 0; i < count; i++)
        {
            var el = root.GetChild(i);
            var elMonoBehavior = el.GetComponent<T>();

            if (elMonoBehavior != null)
            {
                childs.Add(elMonoBehavior);
            }
        }

        for (int i = 0; i < count; i++)
        {
            var el = root.GetChild(i);

            childs.AddRange(FindAllChilds<T>(el));
        }
        return childs;
    }
}
