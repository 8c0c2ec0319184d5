/*
 * At startup, loads a Material from Resources at materialPath and assigns it to targetImage; if
 * nothing loads, the image keeps its current material.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageMaterialChanger : MonoBehaviour 
{
    [SerializeField]
    private Image targetImage;

    [SerializeField]
    private string materialPath;


    private void Start()
    {
        Material materialOriginal = Resources.Load(materialPath) as Material;
        if (materialOriginal != null)
        {
            this.targetImage.material = Resources.Load(materialPath) as Material;
        }
    }
}
