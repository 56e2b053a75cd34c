/*
 * Turns game objects into non-physical, see-through placeholders. One method strips physics and
 * swaps materials on an existing object; the other builds a new cube with a given size and
 * material.
 */
using UnityEngine;

public class GhostHelper : MonoBehaviour {

    public static void BecomeGhost(GameObject go) {
        // TRANFORM TO GHOST
        Material tmp = MaterialHelper.GetGhostMaterial();
        if (tmp != null) {
            // Every child renderer gets the same shared material loaded from Resources, and this
            // step is skipped if that load returns null.
            var meshRenderers = go.transform.GetComponentsInChildren<MeshRenderer>();
            if (meshRenderers.Length > 0) {
                foreach (var r in meshRenderers) {
                    r.material = tmp;
                }
            }
        }

        // Only the root's Rigidbody is removed. Colliders on all children are disabled, so nothing
        // collides before Destroy takes effect at the end of the frame.
        Rigidbody rb = go.GetComponent<Rigidbody>();
        Collider[] cols = go.GetComponentsInChildren<Collider>();
        foreach (var cc in cols) {
            cc.enabled = false;
        }

        if (rb != null) {
            Destroy(rb);
        }
    }

    public static GameObject CreateGhost(Vector3 dimensions, Material ghostMat) {
        GameObject go = GameObject.CreatePrimitive(PrimitiveType.Cube);
        // Only an exact zero vector falls back to a unit cube, so a cube with a single zero axis
        // stays flat.
        if (dimensions == Vector3.zero) {
            dimensions = Vector3.one;
        }
        go.transform.localScale = dimensions;
        go.GetComponent<MeshRenderer>().material = ghostMat;
        return go;
    }
}
