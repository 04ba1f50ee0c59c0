/*
 * Keeps a fish wandering near where it spawned. It picks a random point up to maxDist away at its
 * starting height and swims there at one unit per second while turning toward it, then picks
 * another. A collision redirects the target maxDist out along the contact normal.
 */
using System ;
using UnityEngine ;


public class FishMovements : MonoBehaviour {
  public Vector3 startingPoint;
  public float maxDist; 
  public Vector3 rndShift;
  
  // Use this for initialization
  void Start () {
      startingPoint = transform.position;
      rndShift = startingPoint + maxDist * UnityEngine.Random.insideUnitSphere;
      rndShift.y = startingPoint.y;

  }
  
  // Update is called once per frame
  void Update () {
    if (Vector3.Distance(transform.position, rndShift) > 0.1f) {
 	      transform.position = Vector3.MoveTowards (transform.position,rndShift, Time.deltaTime);
    	var targetRotation = Quaternion.LookRotation(rndShift - transform.position);
    	transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime);
      }
     else {
 	        rndShift = startingPoint + maxDist * UnityEngine.Random.insideUnitSphere;
	        rndShift.y = startingPoint.y;
      }
  }
  
  void OnCollisionEnter(Collision collision)
   {
     Debug.Log("Collision");
     foreach (ContactPoint contact in collision.contacts)
     {
          // Each contact overwrites the target, so only the last contact's normal counts.
          rndShift = startingPoint + maxDist * contact.normal;
          rndShift.y = startingPoint.y;
     }
 }

}
