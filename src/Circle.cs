/*
 * Counts a circle as passed when an object tagged Circle leaves its trigger, then hides itself.
 */
using UnityEngine;

public class Circle : MonoBehaviour
{
    void Start()
    {
        
    }

    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Circle")
        {
            GameManager.instance.reducecirclecount();

            gameObject.SetActive(false);
        }
    }
}
