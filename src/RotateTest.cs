using UnityEngine;

public class RotateTest : MonoBehaviour{
    // Start is called before the first frame update
    void Start(){
    }

    // Update is called once per frame
    void Update(){
        // Orbits 10° each frame around a point 200 units to its right.
        Vector3 rotPoint = transform.position;
        rotPoint += transform.right * 200;
        transform.RotateAround(rotPoint,Vector3.up,10f);
    }
}
