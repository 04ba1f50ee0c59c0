/*
 * Moves an object between random waypoints taken from path's Transforms, choosing a new one once
 * within 2 units of SpawnPoint. Danger-tagged objects turn toward the player within 60 units, and
 * Enemy-tagged ones speed up to 10 within 20 units. All other objects are held at speed 3.
 */
using UnityEngine;

public class Pathfollower : MonoBehaviour
{
    public Transform path;
    public int speed = 7;
    public Transform[] pathpoint;
    public Transform SpawnPoint;
    public int originSpeed;
    public int Count;
    public GameObject Player; 
    // Use this for initialization
    void Start()
    {
        getChildpoints();
        // Placing the object on its first target puts it within 2 units, so Update picks another
        // target on the first frame.
        UpdateTarget();
        transform.position = SpawnPoint.position;
        Player = GameObject.FindGameObjectWithTag("Player");
        originSpeed = speed;
    }
    // Update is called once per frame
    void Update()
    {
        Move();
        if (Vector3.Distance(transform.position, SpawnPoint.position) < 2.0f) UpdateTarget();
        if (gameObject.tag == "Danger")
        {
            if (Vector3.Distance(transform.position, Player.transform.position) < 60)
            {
                // Runs after Move, so it overrides the facing Move set toward the target.
                transform.LookAt(Player.transform.position);
            }
            else
            {
                transform.LookAt(SpawnPoint.position);
            }
        }
       
        if(gameObject.CompareTag("Enemy")) {

          if (Vector3.Distance(transform.position, Player.transform.position) < 20) {
            speed = 10;            
          } else {
            speed = originSpeed;
          }

        }
      }
        void getChildpoints()
        {
            int i = 0;
            Transform[] pathTransform = path.GetComponentsInChildren<Transform>();
            pathpoint = new Transform[pathTransform.Length];
            foreach (Transform path in pathTransform)
            {
                pathpoint[i] = path;
                i++;
            }
        }
        void Move()
        {
          if(!gameObject.CompareTag("Danger") && !gameObject.CompareTag("Enemy")) {
            speed = 3;
          }
            transform.LookAt(SpawnPoint);
            transform.position = Vector3.MoveTowards(transform.position, SpawnPoint.position, speed * Time.deltaTime);
        }
        void UpdateTarget()
        {
			// The int overload of Random.Range excludes the upper bound, so any index from 0 to
			// Length - 1 can come up, including the current point, which is then replaced on the
			// next frame.
			SpawnPoint = pathpoint[Random.Range(0,pathpoint.Length)];
        }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.name == "power")
        {
        }
    }
}
