// Stand-in for the Shatter Toolkit: splits an object at planes into new halves; no mesh is cut, each half is a copy moved to its side.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShatterTool : MonoBehaviour
{
    private const float HalfOffset = 0.05f;

    /// <summary>
    /// Splits the object at each plane in turn; the result lists, for each plane, the half on
    /// the plane's positive side first. A plane that misses a piece's collider box (a unit box
    /// without one) cuts nothing and gives no pieces. A cut piece is destroyed.
    /// </summary>
    public GameObject[] Split(Plane[] planes)
    {
        List<GameObject> pieces = new List<GameObject> { gameObject };
        foreach (Plane plane in planes)
        {
            List<GameObject> next = new List<GameObject>();
            foreach (GameObject piece in pieces)
            {
                Collider box = piece.GetComponents<Collider>().FirstOrDefault();
                float[] sides = Collider.BoxCorners(piece.transform, box ? box.BoxCenter : Vector3.zero, box ? box.BoxSize : Vector3.one).Select(p => Vector3.Dot(plane.normal, p) + plane.distance).ToArray();
                if (sides.Min() > 0f || sides.Max() < 0f)
                {
                    continue;
                }

                foreach (float side in new[] { 1f, -1f })
                {
                    GameObject half = Instantiate(piece, piece.transform.parent);
                    half.name = piece.name;
                    half.transform.position = piece.transform.position + plane.normal * (side * HalfOffset);
                    next.Add(half);
                }

                Destroy(piece);
            }

            pieces = next;
        }

        return pieces.ToArray();
    }
}

/// <summary>
/// The UV tiling and offset for the cut faces of the pieces; kept as values only.
/// </summary>
public class TargetUvMapper : MonoBehaviour
{
    public Vector2 tiling = Vector2.one;
    public Vector2 offset = Vector2.zero;
}
