/*
 * On Awake, instantiates the "shops" prefab from Resources at this object's position and makes
 * this object its parent.
 */
using UnityEngine;

public class bg3dPrefabs : MonoBehaviour {

	void Awake(){
		GameObject g = Instantiate ((GameObject)Resources.Load("shops"), transform.position, Quaternion.identity);
		g.transform.parent = transform;
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
