/*
 * Free-fly camera: holding the right mouse button turns it by the accumulated mouse deltas, and
 * WASD moves it along its own facing at 10 units a second.
 */
using UnityEngine;

public class FPSCamera : MonoBehaviour
{
    float horizontal, vertical;
    void Update()
    {
        if (Input.GetMouseButton(1))
        {
            horizontal += Input.GetAxis("Mouse X");
            vertical -= Input.GetAxis("Mouse Y");
        }

        // The angles are rebuilt each frame from the running totals, so roll stays zero.
        transform.eulerAngles = new Vector3(vertical, horizontal, 0);

        Vector3 kbinput = Vector3.zero;
        if (Input.GetKey(KeyCode.W))
        {
            kbinput += transform.forward;
        }
        if (Input.GetKey(KeyCode.A))
        {
            kbinput -= transform.right;
        }
        if (Input.GetKey(KeyCode.S))
        {
            kbinput -= transform.forward;
        }
        if (Input.GetKey(KeyCode.D))
        {
            kbinput += transform.right;
        }
        // The key vectors are summed without normalizing, so W plus D gives a length of about
        // 1.41, or about 14 units a second.
        transform.position += kbinput * 10.0f * Time.deltaTime;
    }
}
