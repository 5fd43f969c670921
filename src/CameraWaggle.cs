/*
 * Sways the camera on a circle of radius 0.1 in the x/y plane around its start position, advancing
 * speed radians per second while always looking at lookAt.
 */
using UnityEngine;

public class CameraWaggle : MonoBehaviour
{
    public float speed = 0.1f;
    public Vector3 lookAt = new Vector3(0, 0, 0.1f);
    private Vector3 _initPos;
    private float _a;

    void Start()
    {
        _initPos = transform.position;
    }

    void Update()
    {
        Vector3 desiredPos = _initPos;
        desiredPos.x += Mathf.Cos(_a) * 0.1f;
        desiredPos.y += Mathf.Sin(_a) * 0.1f;
        _a += speed * Time.deltaTime;
        transform.position = desiredPos;
        transform.LookAt(lookAt);
    }
}
