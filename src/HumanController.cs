/*
 * Walks a character around a loop of waypoints taken from path's Transforms. SpawnPoint serves as
 * the current target, and the character advances to the next point once within 2 units of it.
 * Enemy-tagged characters speed up to 10 within 20 units of the player. Characters whose name
 * contains "Diver" turn toward the player within 50 units, show the gun and fire the Shoot
 * trigger; otherwise they face their target with the gun hidden.
 */
using UnityEngine;

public class HumanController : MonoBehaviour
{
    public Transform path;
    public int speed = 7;
    Animation anim;
    public Transform[] pathpoint;
    public Transform SpawnPoint;
    public Animator animator;
    public int originSpeed;
    public int Count;
    public GameObject Player, gun;
    private GameManager gameManager;
    int i = 0;
    // Use this for initialization
    void Start()
    {
        getChildpoints();
        // Count starts at 0, so the first target is index 1, and the character is placed there.
        UpdateTarget();
        transform.position = SpawnPoint.position;
        anim = gameObject.GetComponent<Animation>();
        Player = GameObject.FindGameObjectWithTag("Player");
        originSpeed = speed;
        if (gameObject.name.Contains("Diver"))
        {
            animator = gameObject.GetComponent<Animator>();
        }
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }
    // Update is called once per frame
    void Update()
    {
        Move();
        if (Vector3.Distance(transform.position, SpawnPoint.position) < 2.0f) UpdateTarget();
        if (gameObject.CompareTag("Enemy"))
        {

            if (Vector3.Distance(transform.position, Player.transform.position) < 20)
            {
                speed = 10;
            }
            else
            {
                speed = originSpeed;
            }

        }
        if (gameObject.name.Contains("Diver"))
        {

            if (Vector3.Distance(transform.position, Player.transform.position) < 50)
            {
                // These LookAt calls run after Move and override the facing it set toward the
                // target.
                animator.SetTrigger("Shoot");
                gun.SetActive(true);
                transform.LookAt(Player.transform.position);
            }
            else
            {
                gun.SetActive(false);
                transform.LookAt(SpawnPoint);
            }

        }

    }
    void playGunSound()
    {
            i = 0;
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
        transform.LookAt(SpawnPoint);
        transform.position = Vector3.MoveTowards(transform.position, SpawnPoint.position, speed * Time.deltaTime);
    }
    void UpdateTarget()
    {
        Count = Count + 1;
        // Wraps to the start: with 4 points, Count goes from 3 to 4 and resets to 0.
        // GetComponentsInChildren also returns path's own Transform, so path itself is one stop on
        // the loop.
        if (Count >= pathpoint.Length) { Count = 0; }
        SpawnPoint = pathpoint[Count];
    }
}
