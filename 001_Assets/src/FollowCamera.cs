/*
 * Turns this object each frame toward a chosen scene object while keeping its own height, so it
 * only turns around its vertical axis. setTarget picks that object by index into a fixed name
 * table, or clears it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CoreSystem;

// オブジェクトにカメラを向け続けるスクリプト
public class FollowCamera : MonoBehaviour {

    public	Transform	target;

    private string[]  targetName = new string[]{
        "",
        "bg3d",
        "bg_Sprite0",
        "bg_Sprite1",
        "bg_Sprite2",
        "bg_Sprite3",
        "bg_Sprite4",
        "bg_Sprite5",
        "bg_Sprite6",
        "bg_Sprite7",
        "Sprite0",
        "Sprite1",
        "Sprite2",
        "Sprite3",
        "Sprite4",
        "Sprite5",
        "Sprite6",
        "Sprite7",
        "Sprite8",
        "Sprite9",
    };
   
    void Start () {
    
    }
    
    void Update () {

        if(target != null){
            Vector3 tgpos = target.transform.position;
            // Copying this object's own y onto the target point keeps LookAt level, so no tilt up
            // or down happens.
            tgpos.y = this.transform.position.y;
            this.transform.LookAt(tgpos);
        }
    }

    /// <summary>
    /// An n of 0 clears the target and stops the turning. Any other n finds the object named at
    /// that index, so n must lie from 1 to 19.
    /// </summary>
    public  void    setTarget(int n){
        if( n != 0 ){
            target = GameObject.Find(targetName[n]).GetComponent<Transform>();
        }else{
            target = null;
        }
    }
}
