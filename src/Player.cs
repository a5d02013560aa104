using System;
using UnityEngine;

[Serializable]
public class Player : MonoBehaviour
{
	
		public float startSpeed = 0.0f;
		public float minimumSpeed = 0.0f;
		public float maximumSpeed = 14.0f;
		
		public float scrollSpeed = 20.0f;
		public float rotationSpeed = 45.0f;
		public float movePadding = 2.0f;
		
		public float breakForce = 12.0f;
		public float breakRotation = 20.0f;
		public float breakDistance = 4.0f;
		public float breakIncrement = 2.0f;
		public float breakResetSpeed = 0.0f;
		
		public float brokenDrag = 0.0f;
		public float normalDrag = 5.0f;
		
		public float fixRaiseHeight =  3.0f;
		public float fixSpeed = 10.0f;
		
		/// <summary>
		/// Indices 0-999 hold the outer lane and 1000-1999 the inner lane, so a waypoint and its
		/// partner in the other lane differ by exactly 1000.
		/// </summary>
		private Transform[] waypoints = new Transform[2000];
		private float speed;
		/// <summary>
		/// Starts on the first inner waypoint, which also counts lap 0 on the first step.
		/// </summary>
		private int currentWaypoint = 1000;
		private int nextWaypoint;
		private int previousWaypoint;
		
		private float breakTime = 0.0f;
		private Transform tr;
		private bool isBroken = false;
		private bool isFixing = false;
		private Vector3 fixVector;
		
		private int waypointCount;
		
		private bool bChangedLane = false;
		
		/// <summary>
		/// Starts at -1 so that passing the start waypoint on the first step shows 0 laps.
		/// </summary>
		private int Car1Laps = -1;
		private bool bLapTrigger = false;
		
		public void Start()
		{
			var waypointGroups = GameObject.Find("WaypointsOuter");
			var childWaypoints = waypointGroups.GetComponentsInChildren(typeof(Transform));
			
			// Starting at -1 skips the first Transform returned, the group's own, so after the
			// loop waypointCount is the number of child waypoints.
			waypointCount = -1;
			foreach (Transform t in childWaypoints) {
				if (waypointCount > -1){
					waypoints[waypointCount] = t.transform;
					// Hides the marker while its position stays readable for steering.
					t.active = false;
				}
			waypointCount++; }
			
			var waypointGroups2 = GameObject.Find("WaypointsInner");
			var childWaypoints2 = waypointGroups2.GetComponentsInChildren(typeof(Transform));
			
			// This overwrites waypointCount, so from here on both lanes wrap using the inner group's count.
			waypointCount = -1;
            foreach (Transform t in childWaypoints2) {
                if (waypointCount > -1){
					waypoints[waypointCount+1000] = t.transform;
					t.active = false;
				}
			waypointCount++; }
			
            speed = startSpeed;
            tr = transform;
            
            if (!rigidbody)
                    Debug.Log("Please assign a rigidbody to the player object");
            else
                    rigidbody.freezeRotation = true;
		}

		public void FixedUpdate()
		{
			breakTime -= Time.deltaTime;			
			
			var destination = Quaternion.LookRotation(waypoints[currentWaypoint].position - tr.position);
	
			//If MouseScrollWheel is increased, add the value to speed
			speed = Mathf.Clamp(speed + (-Input.GetAxis("Mouse ScrollWheel") * scrollSpeed), minimumSpeed, maximumSpeed);
		
			//If Fire1 button is pressed, check if car is on any lane change waypoints, then change to other lane
			if(Input.GetButton ("Fire1"))
			{
				// The flag allows one switch per press, and setting it here stops the check below
				// from switching straight back in the same step.
				if(!bChangedLane)
				if(currentWaypoint == 1001 || currentWaypoint == 1012 || currentWaypoint == 1014 || currentWaypoint == 1025){
					// Same index in the other lane, e.g. inner 1012 becomes outer 12.
					currentWaypoint -= 1000;
					bChangedLane = true; }

				if(!bChangedLane)				
				if(currentWaypoint == 1 || currentWaypoint == 12 || currentWaypoint == 14 || currentWaypoint == 25){
					currentWaypoint += 1000;
					bChangedLane = true; }
			}
			
			if(Input.GetButtonUp ("Fire1"))
				bChangedLane = false;		
				
			//Increment lap counter
			if(currentWaypoint == 1000 || currentWaypoint == 1001 || currentWaypoint == 1)		
			if(!bLapTrigger){
				// Waypoint 1000, 1001 or 1 counts once, and reaching 1002 or 2 re-arms the count.
				Car1Laps++;
				bLapTrigger = true;			
			}
			
			if(currentWaypoint == 1002 || currentWaypoint == 2)		
				bLapTrigger = false;
		
			//Rotation
			tr.rotation = Quaternion.Lerp(tr.rotation, destination, Time.deltaTime * rotationSpeed);
			
			Quaternion quaternionPrevious;
			Quaternion quaternionNext;
			float rotation;
			
			if(!isBroken)
		    {
                // While crashed no engine force is added, and recovery moves the transform
                // directly.
                rigidbody.AddRelativeForce(0, 0, speed, ForceMode.Acceleration);				
			}
		    else
		    {
			    //If break, reset waypoints and stop until timeout is reached
			    if(breakTime <= 0.0f)
			    {
					// After the breakTime wait, recovery rises to fixVector height, flies to
					// fixVector, then sinks until level with the previous waypoint and snaps onto
					// it.
					tr.LookAt(waypoints[currentWaypoint]);
					
					//Animate the car to the nearest waypoint
					if(isFixing)
					{
						//If y position of car is less than y position of fix vector
						if(tr.position.y < fixVector.y)
						{
							//Then translate up until it is higher than fix vector - then rotate towards waypoint
							tr.Translate(Vector3.up * fixSpeed * Time.deltaTime);
						}
						else
						{
							//Point at fix vector and translate forwards
							tr.LookAt(fixVector);
							tr.Translate(Vector3.forward * fixSpeed * Time.deltaTime);
							
							//If car intersects fixvector in world space, point car back towards waypoint
							tr.LookAt(waypoints[currentWaypoint]);
							
							//Then stop the fixing phase
							if(Vector3.Distance(tr.position, fixVector) < 0.1f)
							{
								isFixing = false;
							}
						}
					}
                    else
                    {
						tr.Translate(-Vector3.up * fixSpeed * Time.deltaTime);
						
						//If world space is less than or equal to last waypoint, snap car position to waypoint
						if(tr.position.y <= waypoints[PreviousWaypoint()].position.y){
							tr.position = waypoints[PreviousWaypoint()].position;
							isBroken = false;
							isFixing = false;}
												
					}
					
					// Drops pitch so the car stays level after the LookAt calls.
					tr.eulerAngles = new Vector3(0, tr.eulerAngles.y, tr.eulerAngles.z);
                }
		    }
		    
			//Distance between the player and the next waypoint
			if (Vector3.Distance(transform.position, waypoints[currentWaypoint].position) < movePadding)
				{
                currentWaypoint = NextWaypoint();
                // Reaching a waypoint also ends a crash.
                isBroken = false;
				}
			
			//Rotation between the previous and the current waypoint					
			quaternionPrevious = Quaternion.LookRotation(waypoints[currentWaypoint].position - waypoints[PreviousWaypoint()].position);
						
			//Rotation between the next and the current waypoint					
			quaternionNext = Quaternion.LookRotation(waypoints[NextWaypoint()].position - waypoints[currentWaypoint].position);
				
			// Corner angle at the current waypoint: 0 on a straight, 90 at a right angle.
			rotation = Quaternion.Angle(quaternionPrevious, quaternionNext);

			if(!isBroken)
			{
				// With the defaults a crash needs facing over 175 degrees from the next segment,
				// or speed above 12 within 4 units of a turn sharper than 20 degrees.
				if(Quaternion.Angle(tr.rotation, quaternionNext) > 175
					|| (speed > breakForce
					&& rotation > breakRotation
					&& Vector3.Distance(tr.position, waypoints[currentWaypoint].position) < breakDistance))
					{
					
					// Advancing first makes the previous index the waypoint just missed, and
					// fixVector sits fixRaiseHeight above it.
					currentWaypoint = NextWaypoint();
					isBroken = true;
					isFixing = true;
					// Recovery waits this many seconds before the lift starts.
					breakTime = breakIncrement;
					fixVector = waypoints[PreviousWaypoint()].position;
					fixVector.y += fixRaiseHeight;
					speed = breakResetSpeed;
					
					}
			}
		}

		public int NextWaypoint()
		{
		    // Wraps each lane to its first waypoint: with waypointCount = 30, 29 goes to 0 and 1029 goes to
		    // 1000.
		    nextWaypoint = currentWaypoint + 1;
		    
				if(nextWaypoint < 1000)
					if(nextWaypoint >= waypointCount)
						nextWaypoint = 0;
		    	
		    	if(nextWaypoint >= 1000)
		    		if(nextWaypoint >= (1000 + waypointCount))	
		    			nextWaypoint = 1000;
		    	
		    	return nextWaypoint;
		}
		
		public int PreviousWaypoint()
		{
			previousWaypoint = currentWaypoint - 1;
			
			//If the next waypoint is the first child in the group, then go to the last child
			if(previousWaypoint < 0)
				previousWaypoint = waypointCount-1;
			if(previousWaypoint == 999)
				previousWaypoint = 1000 + waypointCount - 1;

				if(previousWaypoint >= 1000)
    			if(previousWaypoint < 2000)
    				if(previousWaypoint >= (1000 + waypointCount))	
    					previousWaypoint = 1000 + waypointCount;

			return previousWaypoint;
		}
		
		public void OnGUI()
		{
		GUILayout.Label("Speed = " + speed);
		GUILayout.Label("isCrashed = " + isBroken);
		GUILayout.Label("Car 1 - Lap Counter: " + Car1Laps);
		}
		
}
