/*
 * Destroys the given Unity object when isDestroy is true, which is the default, and otherwise does
 * nothing.
 */
using UnityEngine;

public static class SingletonError
{

    public static void MultipleError(Object obj, bool isDestroy = true)
    {
        if (isDestroy)
        {
            Object.Destroy(obj);
        }
    }
}
