/*
 * Rotates the target by accumulated mouse movement each frame, scaled per axis.
 */
using UnityEngine;

public class HDK_ExamineRotation : MonoBehaviour
{
	//Variables
    [Header("Examine Object Rotation")]
    public Transform	target;
	public float		speedy;
	public float		speedx;

	private float 		rootx;
	private float 		rooty;

	void Update()
	{
		rooty += Input.GetAxis("Mouse Y") * speedy;
		rootx += Input.GetAxis("Mouse X") * speedx;
		// Only pitch is clamped, to ±360 degrees; yaw accumulates without limit.
		rooty = Mathf.Clamp (rooty, -360, 360);
        target.eulerAngles = new Vector3(rooty, -rootx, 0);
	}

}
