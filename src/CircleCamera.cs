/*
 * Circles the target by sliding right one unit per second while facing it.
 */
using UnityEngine;

public class CircleCamera : MonoBehaviour
{

    public Transform target;

    void Start()
    {

    }

    void Update()
    {
        transform.LookAt(target);
        transform.Translate(Vector3.right * Time.deltaTime);
    }

}
