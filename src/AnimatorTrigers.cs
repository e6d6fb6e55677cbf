/*
 * Lets an animation event destroy the object this component sits on.
 */
using UnityEngine;

public class AnimatorTrigers : MonoBehaviour
{
    public void DestroySelf()
    {
        Destroy(gameObject);
    }
}
