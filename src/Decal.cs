/*
 * Each frame, keeps this object just above the ground under projectFor. A downward ray that tests
 * layer 8 only, up to 200 units, finds the surface, and the decal is placed at projectFor's x and
 * z, 0.01 above the hit. If nothing is hit, the ray is retried from one unit higher, which catches
 * ground slightly above the target. If that misses too, the decal stays where it was.
 */
using UnityEngine;

public class Decal : MonoBehaviour {

    public GameObject projectFor;

    void Update()
    {
        Ray ray = new Ray(projectFor.transform.position, Vector3.down);        
        RaycastHit hit;
        int layerMask = (1 << 8);
        if(Physics.Raycast(ray, out hit, 200, layerMask))
        {                        
            float pos = hit.point.y;
            pos += 0.01f;
            this.transform.position = new Vector3(projectFor.transform.position.x, pos, projectFor.transform.position.z);
        } else
        {
            ray =  new Ray(projectFor.transform.position+new Vector3(0,1,0), Vector3.down);
            if(Physics.Raycast(ray, out hit, 200, layerMask))
            {
                float pos = hit.point.y;
                pos += 0.01f;
                this.transform.position = new Vector3(projectFor.transform.position.x, pos, projectFor.transform.position.z);

            }
        }
    }
}
