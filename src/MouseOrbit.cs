/*
 * Orbits this object around a target from mouse movement each late frame, keeping its pitch within
 * yMinLimit and yMaxLimit, and lets the keypad plus and minus keys change the orbit distance
 * within MinDistance and MaxDistance.
 */
using System;
using UnityEngine;

[Serializable]
#pragma warning disable 618
[AddComponentMenu("Camera-Control/Mouse Orbit")]
public class MouseOrbit : MonoBehaviour
{
	
		public Transform target;
		public float distance = 10.0f;
		
		public float DistanceIncrements = 0.5f;
		public int MinDistance = 1;
		public int MaxDistance = 50;
		
		public float xSpeed = 250.0f;
		public float ySpeed = 120.0f;
		
		public int yMinLimit = -20;
		public int yMaxLimit = 80;
		
		/// <summary>
		/// Yaw and pitch in degrees, seeded from the starting rotation in Start and accumulated
		/// from mouse input.
		/// </summary>
		private float x = 0.0f;
		private float y = 0.0f;
		
		public void  Start()
		{
				Vector3 angles  = transform.eulerAngles;
				x = angles.y;
				y = angles.x;
	
				// Make the rigid body not change rotation
				if (rigidbody)
						rigidbody.freezeRotation = true;
		}
	
		public void LateUpdate ()
		{	
			if (target)
			{				
					x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
					y -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;	
					y = ClampAngle(y, yMinLimit, yMaxLimit);
							
					var rotation = Quaternion.Euler(y, x, 0);
					// The position uses the distance from before this frame's key checks, so a
					// zoom step shows one frame later.
					var position = rotation * new Vector3(0.0f, 0.0f, distance*-1) + target.position;	
					
					//If [KEYPAD PLUS] KEY is pressed, get closer to target
					if(Input.GetKey("[+]"))
					{
						distance -= DistanceIncrements;
						if(distance < MinDistance)
							distance = MinDistance;
					}
					
					//If [KEYPAD MINUS] KEY is pressed, get further from target
					if(Input.GetKey("[-]"))
					{
						distance += DistanceIncrements;
						if(distance > MaxDistance)
							distance = MaxDistance;
					}

					// F1 moves the target to world x 10, keeping its y and z.
					if(Input.GetKey(KeyCode.F1))
					{
					Vector3 targetPosition = target.position;
					targetPosition.x = 10;
					target.position = targetPosition;
					}
					
					transform.rotation = rotation;
					transform.position = position;
					
			}
		}
		
		/// <summary>
		/// Wraps once by 360 and then clamps: -370 becomes -10, which stays within the default -20
		/// to 80.
		/// </summary>
		public static float ClampAngle (float angle, float min, float max)
		{
			if (angle < -360)
					angle += 360;
			if (angle > 360)
					angle -= 360;
					
			return Mathf.Clamp (angle, min, max);
		}
}
