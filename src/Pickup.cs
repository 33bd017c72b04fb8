/*
 * Plays a pickup animation. Each enable resets it to startpoint, and each frame moves it toward
 * destination. Within one unit it shows donepanel, and five seconds later it hides animationpanel.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public Transform startpoint;
    public Transform destination;
    public float movementspeed = 2f;

    public GameObject donepanel;

    bool allowmovement = true;

    public GameObject animationpanel;

    void OnEnable()
    {
        transform.position = startpoint.position;
        donepanel.SetActive(false);

        allowmovement = true;

        // Setting isgameover pauses the guarded checks in GameManager and CarMovement until
        // disablepanel clears it.
        GameManager.instance.isgameover = true;
    }

    void Update()
    {
        if (allowmovement)
        {
            transform.position = Vector3.MoveTowards(transform.position, destination.position, movementspeed * Time.deltaTime);

            if (Vector3.Distance(transform.position, destination.position) <= 1f)
            {
                allowmovement = false;

                donepanel.SetActive(true);
                Invoke("disablepanel", 5f);
            }
        }
    }

    void disablepanel()
    {
        animationpanel.SetActive(false);
        GameManager.instance.isgameover = false;
    }
}
