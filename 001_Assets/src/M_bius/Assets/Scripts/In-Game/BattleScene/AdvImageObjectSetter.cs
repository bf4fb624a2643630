/*
 * On Awake, sets this object's Image sprite to the first window image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvImageObjectSetter : MonoBehaviour
{
	[SerializeField] private AdvImageObject _AdvImageObject;
	
    void Awake()
    {
	    GetComponent<Image>().sprite = _AdvImageObject.windowImage[0];
    }
}
