using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotorJump: MonoBehaviour{
	
	//movement Motor
	public CharacterMotor motor;
	
	//Allow Jumping?
	public bool canJump = true;
	
	//Jump height
	public float jumpHeight = 0.5f;
	
	//Force of gravity
	public float gravity = 20.0f;
	
	/// <summary>
	/// Unity calls this on reset, restoring the field defaults.
	/// </summary>
	void Reset()
	{
		gravity = 20.0f;
		
		// power when jumping
		jumpHeight = 0.5f;
	}
	
	/// <summary>
	/// Tracks moving platform velocity, then applies custom gravity.
	/// </summary>
	void FixedUpdate(){
		
		// move with the moving platform
		if (motor.movingPlatform.enabled)
		{
			if (motor.movingPlatform.activePlatform != null)
			{
				if (!motor.movingPlatform.newPlatform)
				{
					Vector3 lastVelocity = motor.movingPlatform.platformVelocity;
					
				    // Platform velocity is how far the contact point moved since the last step,
				    // divided by deltaTime.
				    motor.movingPlatform.platformVelocity = (
				        motor.movingPlatform.activePlatform.localToWorldMatrix.MultiplyPoint3x4(motor.movingPlatform.activeLocalPoint)
				      - motor.movingPlatform.lastMatrix.MultiplyPoint3x4(motor.movingPlatform.activeLocalPoint)
				    ) / Time.deltaTime;


					// support jumping velocity when leaving a platform
					if (GetComponent<CharacterController>().isGrounded == false){
						// Airborne, the last velocity minus the platform body's velocity is added; a
						// platform without a Rigidbody has no body velocity.
						Rigidbody platformBody = motor.movingPlatform.activePlatform.gameObject.GetComponent<Rigidbody>();
						motor.movingPlatform.platformVelocity +=
							lastVelocity - (platformBody != null ? platformBody.velocity : Vector3.zero);
					}
				}
				motor.movingPlatform.lastMatrix = motor.movingPlatform.activePlatform.localToWorldMatrix;
				motor.movingPlatform.newPlatform = false;
			}
			else
			{
				motor.movingPlatform.platformVelocity = Vector3.zero;
			}
		}



		if (Input.GetButton ("Jump") ){
			// Holding Jump detaches from the platform.
			motor.movingPlatform.activePlatform = null;
		}


		if (motor.movingPlatform.activePlatform)
		{
			// Bottom sphere centre: center.y - height/2 + radius. For example, center 1, height 2
			// and radius 0.5 put it 0.5 above the position.
			motor.movingPlatform.activeGlobalPoint = transform.position + Vector3.up * (GetComponent<CharacterController>().center.y - GetComponent<CharacterController>().height*0.5f + GetComponent<CharacterController>().radius);
			motor.movingPlatform.activeLocalPoint = motor.movingPlatform.activePlatform.InverseTransformPoint(motor.movingPlatform.activeGlobalPoint);
		}
		
		// Apply gravity
				if( motor.movement.velocity.y < 0){
					// Falling speed grows by gravity/64 of itself each step, regardless of time.
					// With gravity 20 that is times 1.3125 per step.
					motor.movement.velocity.y -= gravity / (8 * 8.0f) * motor.movement.velocity.y * -1; 
				}
				else{					
					// While rising, speed drops by gravity/24 per second, about 0.83 with gravity
					// 20.
					motor.movement.velocity.y -= gravity / (4 * 6.0f) * Time.deltaTime;
				}
	}
	
}
