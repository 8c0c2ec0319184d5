/*
 * On Awake, resolves the serialized movie path through ResourceFile and assigns it to the sibling
 * MovieAttacher.
 */
using UnityEngine;

using Scramble.Lib.CRIWrapper;
using Scramble.Lib.File;

public class MoviePathSetter : MonoBehaviour
{
    [SerializeField]
    private string MoviePath;

    // Use this for initialization
    void Awake()
    {
        this.GetComponent<MovieAttacher>().MoviePath =
            ResourceFile.GetFilePath(MoviePath);
    }
}
