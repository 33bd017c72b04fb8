/*
 * Drives a NavMesh agent through the navigation points in order, starting at speed zero, and calls
 * GameManager.gamecomplete once the last point is reached. switchurdle turns on the next hurdle
 * and restores speed, and touching a Hurdle-tagged collider stops the agent until speed is reset.
 */
using UnityEngine;
using UnityEngine.AI;

public class CarMovement : MonoBehaviour
{
    NavMeshAgent agent;
    public Transform[] navigationpoints;
    public GameObject[] hurdles;
    Transform destination;
    public float speed = 6f;

    /// <summary>
    /// Both indices start at -1 so that the first switch moves to element 0.
    /// </summary>
    int navindex = -1;
    int hurdleindex = -1;

    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = 0;

        switchnavigationpoints();

        Invoke("switchurdle", 5f);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.instance.isgameover == false)
        {
            // The agent counts as arrived within one unit of the point; that is what advances it
            // to the next point.
            if (Vector3.Distance(transform.position, destination.position) < 1f)
            {
                switchnavigationpoints();
            }
        }
    }

    void switchnavigationpoints()
    {
        if (navindex != navigationpoints.Length - 1)
        {
            navindex++;
            destination = navigationpoints[navindex];
            agent.destination = destination.position;
        }
        else
        {
            if (GameManager.instance.isgameover == false)
            {
               GameManager.instance.gamecomplete();
            }
        }
    }

    public void switchurdle()
    {
        if (hurdleindex != hurdles.Length - 1)
        {
            hurdleindex++;
            hurdles[hurdleindex].SetActive(true);
        }

        resetspeed();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Hurdle")
        {
            agent.speed = 0f;
        }
    }

    public void resetspeed()
    {
        agent.speed = speed;
    }
}
