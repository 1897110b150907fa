/*
 * Drives a rigidbody car through its wheel colliders, using a state data object fetched from the
 * CarSetupBehaviour on the same GameObject (boost takes priority over handbrake, then default).
 * Update refreshes that state and mirrors the boost flag to the boost particle emitter. If
 * directInput is set, it also reads input. It then keeps one slip debug object per wheel, sets the
 * audio pitch from engine RPM, and broadcasts drift and boost start and stop messages when the
 * flags change. FixedUpdate first handles locking and stopping, then updates wheel effects and max
 * speed. Unless the car is stopped, it then applies engine torque, downforce, steering, an
 * uprighting torque, an overspeed force, air steering and rear brakes. Awake must find the setup
 * component, because Update and FixedUpdate read config directly.
 */
using UnityEngine;
using System.Collections.Generic;

// Handles physics stuff - reads the data from CarStateData and applies it to
// corresponding parameters. Also samples input for calculation.

public class CarBehaviour : MonoBehaviour
{
	/// <summary>
	/// Replaced in Awake and at the start of every Update, so FixedUpdate works with the state
	/// chosen in the most recent Update.
	/// </summary>
	private CarStateData stateCache = null;

	// Note - we're backing up the steering & motor values externally to allow for scripted movement
	private float steer;
	private float motor;

	// Handbrake is special - it applies extra slip physics rather than just hard
	// disabling the motor and applying brake.
	public bool boosting = false;
	public bool handbrake = false;

	private bool prevBoosting = false;
	private bool prevHandbrake = false;
	
	// procedural state change config
	private CarSetupBehaviour config = null;
	
	/// <summary>
	/// Fed the motor input and the average wheel RPM on each physics step; its engineTorque is
	/// split over the wheels and its engineRPM sets the audio pitch.
	/// </summary>
	private CarEngineObject engine = new CarEngineObject();
	
	// debugging data per wheel
	private List<CarSlipDebugObject> slipDebugs = new List<CarSlipDebugObject>();

	/// <summary>
	/// Recomputed on every physics step by FixedUpdate_UpdateMaxSpeed, and read by the torque,
	/// steering and overspeed code that runs after it.
	/// </summary>
	public float maxSpeed = 0;

	public bool onGround = false;
	
	/// <summary>
	/// While true, SampleInput overwrites steer, motor and handbrake every frame, so values set
	/// through the setters only last while this is false.
	/// </summary>
	public bool directInput = true;

	/// <summary>
	/// m_locked is set from outside and held; m_stopped is worked out again on every physics step
	/// and also becomes true when a car with zero throttle has nearly come to rest.
	/// </summary>
	private bool m_locked = false;
	private bool m_stopped = false;
	
	public CarStateData State
	{
		get { return stateCache; }
	}
	
	public CarEngineObject Engine
	{
		get { return engine; }
	}

	private CarStateData GetCurrentState()
	{
		if(config != null)
		{
			if(boosting)
			{
				return config.GetState(CarStateType.Boost);
			}
			else if(handbrake)
			{
				return config.GetState(CarStateType.Handbrake);
			}
			return config.GetState(CarStateType.Default);
		}
		return null;
	}

	public void SetSteer(float _steer) { steer = _steer; }
	public void SetMotor(float _motor) { motor = _motor; }
	public void SetHandbrake(bool _hb) { handbrake = _hb;}
	
	public float GetMotor() { return motor; }

	/// <summary>
	/// Infinite drag pins the body in place; FixedUpdate then treats the car as stopped until the
	/// lock is released, when the stopping step resets drag to 0.
	/// </summary>
	public void SetCarLocked(bool locked)
	{
		m_locked = locked;
		rigidbody.drag = locked ? float.MaxValue : 0;
	}
	
	/// <summary>
	/// One entry per slip debug object: front wheels first, then rear. The array is empty until the
	/// first Update has sized the list.
	/// </summary>
	public float[] ForwardSlip
	{
		get
	 	{
	 		var list = new List<float>();
	 		foreach(var d in slipDebugs)
	 		{
	 			list.Add(d.forwardSlip);
	 		}
	 		return list.ToArray();
	 	}
	}
	
	public float[] SidewaysSlip
	{
		get
	 	{
	 		var list = new List<float>();
	 		foreach(var d in slipDebugs)
	 		{
	 			list.Add(d.sidewaysSlip);
	 		}
	 		return list.ToArray();
	 	}
	}
	
	public CarWheelFrictionCurveData ForwardWFC
	{
		get 
		{
			if(State == null || State.wheelConfig == null || State.wheelConfig.forwardFriction == null)
				return null;
			return State.wheelConfig.forwardFriction; 
		}
	}
	public CarWheelFrictionCurveData SidewaysWFC
	{
		get 
		{ 
			if(State == null || State.wheelConfig == null || State.wheelConfig.sidewaysFriction == null) 
				return null;
			return State.wheelConfig.sidewaysFriction;
		}
	}


	public void Awake()
	{
		// Must run before Update or FixedUpdate, both of which use config without checking it.
		config = GetComponent(typeof(CarSetupBehaviour)) as CarSetupBehaviour;
		stateCache = GetCurrentState();
	}

	public void Start()
	{
		if(config != null && config.genOptions != null && config.genOptions.BoostPfxInstance != null)
		{
			// Stops emission until the first Update copies the boosting flag onto the emitter.
			config.genOptions.BoostPfxInstance.emit = false;
		}
	}

	public void Update()
	{
		stateCache = GetCurrentState();
		
		config.UpdateStateChanges(State);

		if(config.genOptions.BoostPfxInstance != null)
		{
			config.genOptions.BoostPfxInstance.emit = boosting;
		}
		
		if(directInput)
			SampleInput();

		// Update the debugging slip nonsense
		if(slipDebugs.Count != config.frontWheelColliders.Count + config.rearWheelColliders.Count)
		{
			// Rebuilt whenever the total wheel count changes. Slots 0 to front count minus 1 hold
			// the front wheels and the rest hold the rear wheels, matching the two loops below.
			slipDebugs = new List<CarSlipDebugObject>();
			for(int i = 0; i < config.frontWheelColliders.Count + config.rearWheelColliders.Count; ++i)
			{
				slipDebugs.Add(new CarSlipDebugObject());
			}
		}
		
		var total = config.frontWheelColliders.Count;
		for(int i = 0; i < total; ++i)
		{
			slipDebugs[i].UpdateSlipValues(config.frontWheelColliders[i]);
		}
		
		for(int i = 0; i < config.rearWheelColliders.Count; ++i)
		{
			slipDebugs[i+total].UpdateSlipValues(config.rearWheelColliders[i]);
		}
		
		if(audio != null)
		{
			// Maps engine RPM linearly onto pitch 0.7 to 1, clamped: with minRPM 1000, maxRPM 6000
			// and engineRPM 3500 the ratio is 0.5, giving pitch 0.85.
			audio.pitch = Mathf.Lerp(0.7f, 1f, Mathf.Clamp01((engine.engineRPM - State.engineConfig.minRPM) / (State.engineConfig.maxRPM - State.engineConfig.minRPM)));
		}
		
		// Comparing with the previous frame's value sends each start or stop message once per
		// change, to this object and its children.
		if(prevHandbrake != handbrake)
		{
			if(handbrake)
				BroadcastMessage("OnDriftStart", SendMessageOptions.DontRequireReceiver);
			else
				BroadcastMessage("OnDriftStop", SendMessageOptions.DontRequireReceiver);
		}
		prevHandbrake = handbrake;
		
		if(prevBoosting != boosting)
		{
			if(boosting)
				BroadcastMessage("OnBoostStart", SendMessageOptions.DontRequireReceiver);
			else
				BroadcastMessage("OnBoostStop", SendMessageOptions.DontRequireReceiver);
		}
		prevBoosting = boosting;
	}
	
	public void StartBoost()
	{
		boosting = true;
	}
	
	public void StopBoost()
	{
		boosting = false;
	}

	void SampleInput()
	{
		handbrake = Input.GetButton("Fire2");
		// Boosting forces full throttle whatever the vertical axis reads.
		if(boosting)
			motor = 1;
		else
			motor = Input.GetAxis("Vertical");
		steer = Input.GetAxis("Horizontal");	
	}
	
	public void OnDrawGizmos()
	{
		if(State != null && config.mainBody != null)
		{
			Gizmos.matrix = config.mainBody.gameObject.transform.localToWorldMatrix;
			Gizmos.color = Color.blue;
			Gizmos.DrawWireSphere(config.mainBody.centerOfMass, 0.1f);
			Gizmos.color = Color.cyan;
		}

		if(State != null && State.wheelConfig != null)
		{
			foreach(var d in slipDebugs)
			{
				d.DrawGizmos(State.wheelConfig);	
			}
		}
	}

	public void FixedUpdate()
	{
		// Apply stopping force before doing any physics
		FixedUpdate_ApplyStoppingForce();
		
		// Signed speed along the car's facing; it is negative when rolling backwards, which the
		// steering and air steer steps rely on.
		var forwardSpeed = Vector3.Dot(transform.forward, config.mainBody.velocity);
		
		FixedUpdate_UpdateWheelEffects();
		FixedUpdate_UpdateMaxSpeed();

		// The wheel effects and max speed are still updated, but motor torque and brake torque
		// keep the values from the last step that was not stopped.
		if(m_stopped)
		{
			return;
		}
		
		FixedUpdate_ApplyEngineTorque(forwardSpeed);
		
		FixedUpdate_ApplyDownforce();
		
		FixedUpdate_ApplySteering(forwardSpeed);

		FixedUpdate_ApplyButteredToastForce();

		FixedUpdate_ApplyDrag(forwardSpeed);

		FixedUpdate_AirSteer(forwardSpeed);

		// Brakes apply when the player pulls back while still rolling forward, or when there is no
		// throttle. The lerp maps motor 0 to brakeTorqueIdle and -1 to brakeTorqueFull, so motor
		// -0.5 gives the midpoint. Pulling back while not moving forward releases the brakes, so
		// the car can reverse.
		bool isReverse = motor < 0 && forwardSpeed > float.Epsilon; 
		bool isRest = Mathf.Abs(motor) < float.Epsilon; 
		if(isReverse || isRest)
		{
			float braketorque = Mathf.Lerp(State.brakeTorqueIdle, State.brakeTorqueFull, motor / -1f);
			foreach(var wheel in config.rearWheelColliders)
			{
				wheel.brakeTorque = braketorque;
			}
		}
		else
		{
			foreach(var wheel in config.rearWheelColliders)
			{
				wheel.brakeTorque = 0;
			}
		}
	}

	void FixedUpdate_UpdateWheelEffects()
	{
		FixedUpdate_UpdateWheelEffects_Set(config.frontWheelColliders, config.frontWheelInstances);
		FixedUpdate_UpdateWheelEffects_Set(config.rearWheelColliders, config.rearWheelInstances);
	}

	/// <summary>
	/// Pairs collider i with visual instance i, skipping entries with no instance or no ground
	/// contact. The slip effect comes from the surface under the contact point, or from the default
	/// prefab when the ground has no DrivingSurface.
	/// </summary>
	void FixedUpdate_UpdateWheelEffects_Set(List<WheelCollider> wheelColliders, List<GameObject> wheelInstances)
	{
		for(int i = 0; i < wheelColliders.Count; ++i)
		{
			if(wheelInstances.Count <= i)
				continue;
			
			var wheelInstance = wheelInstances[i];
			if(wheelInstance == null)
				continue;
			
			WheelHit hit;
			if(!wheelColliders[i].GetGroundHit(out hit))
				continue;

			DrivingSurface surfs = hit.collider.GetComponent<DrivingSurface>();
			if(surfs == null)
			{
				if(config.genOptions.options.data.wheelSlipPrefab == null)
					continue;
				
				wheelInstance.SendMessage("SetSlipPrefab", config.genOptions.options.data.wheelSlipPrefab);
				continue;
			}
			
			DrivingSurface.Surface surf = surfs.GetSurface(hit.point);
			if(surf == null)
				continue;
			if(surf.slipEffectPrefab == null)
				continue;
			wheelInstance.SendMessage("SetSlipPrefab", surf.slipEffectPrefab);
		}
	}
	
	bool IsGrounded()
	{
		foreach(var wheel in config.rearWheelColliders)
		{
			if(wheel.isGrounded)
				return true;
		}
		foreach(var wheel in config.frontWheelColliders)
		{
			if(wheel.isGrounded)
				return true;
		}
		return false;
	}
	
	/// <summary>
	/// Boosting uses boostMaxSpeed outright. Otherwise the surface top-speed multipliers are
	/// averaged over the grounded wheels, counting 1 where a wheel has no surface. With maxSpeed 30
	/// and an average of 0.75, a is 22.5 and b is 30, so offroadFactor 0 gives 22.5 and 1 gives 30.
	/// Averages above 1 only raise the speed as offroadFactor grows.
	/// </summary>
	void FixedUpdate_UpdateMaxSpeed()
	{
		if(boosting)
		{
			maxSpeed = State.boostMaxSpeed;
			return;
		}
		
		maxSpeed = State.maxSpeed;

		float surfaceFactor = 0;
		int wheelCount = 0;
		WheelHit hit = new WheelHit();
		foreach(var wheel in config.rearWheelColliders)
		{
			if(wheel.GetGroundHit(out hit))
			{
				var surface = DrivingSurface.GetSurface(hit.collider, hit.point);
				if(surface != null)
				{
					surfaceFactor += surface.topSpeedMultiplier;
				}
				else
				{
					surfaceFactor += 1;	
				}
				++wheelCount;
			}
		}
		foreach(var wheel in config.frontWheelColliders)
		{
			if(wheel.GetGroundHit(out hit))
			{
				var surface = DrivingSurface.GetSurface(hit.collider, hit.point);
				if(surface != null)
				{
					surfaceFactor += surface.topSpeedMultiplier;
				}
				else
				{
					surfaceFactor += 1;	
				}
				++wheelCount;
			}
		}
		
		onGround = false;
		if(wheelCount > 0)
		{
			float a = Mathf.Min(maxSpeed, maxSpeed * surfaceFactor / wheelCount);
			float b = Mathf.Max(maxSpeed, maxSpeed * surfaceFactor / wheelCount);
			maxSpeed = Mathf.Lerp(a, b, State.offroadFactor);

			onGround = true;
		}
	}
	
	/// <summary>
	/// Does nothing while rolling backwards. When airborne, the steer torque factor is at least 15.
	/// On the ground with the handbrake held, the factor fades from airSteerFactor to 0 as the
	/// angle between heading and velocity reaches 120 degrees, and it flips sign under negative
	/// throttle. In all other cases it is 0, which cancels the torque.
	/// </summary>
	void FixedUpdate_AirSteer(float speed)
	{
		if(speed < 0)
		{
			return;
		}
		
		float airSteer = 0;
		if(IsGrounded() == false)
		{
			airSteer = Mathf.Max(15f, State.airSteerFactor);
		}
		else if(handbrake)
		{
			airSteer = State.airSteerFactor * Mathf.Lerp(1f, 0f, Vector3.Angle(transform.forward, rigidbody.velocity.normalized) / 120f) * (motor < 0 ? -1 : 1);
		}

		rigidbody.AddRelativeTorque(Vector3.up * steer * airSteer * rigidbody.mass);
		// Airthrust -> downforce boost
		rigidbody.AddRelativeForce(Vector3.forward * State.airThrust * rigidbody.mass * (1f - Vector3.Dot(rigidbody.transform.forward, Vector3.up)));
		
		// Without the handbrake, the velocity direction is slerped a small fraction toward the
		// car's facing. At a 0.02 s step, t is 0.01, which keeps the speed and the vertical
		// component. Because the difference is applied as an acceleration, velocity moves by that
		// difference times the step length.
		if(!handbrake)
		{
			if(rigidbody.velocity.sqrMagnitude > float.Epsilon)
			{
				float t = 0.5f * Time.fixedDeltaTime;
				Quaternion nextVelocity = Quaternion.LookRotation(rigidbody.velocity, transform.up);
				Quaternion nextRotation = Quaternion.Slerp(nextVelocity, transform.rotation, t);
				
				// Contstrain to the movement plane
				Vector3 newVelocity = rigidbody.velocity.magnitude * (nextRotation * Vector3.forward);
				newVelocity.y = rigidbody.velocity.y;
				
				rigidbody.AddForce(newVelocity - rigidbody.velocity, ForceMode.Acceleration);
				
				Debug.DrawLine(transform.position, transform.position + rigidbody.velocity);
			}
		}
	}
	
	void FixedUpdate_ApplyStoppingForce()
	{
		if(m_locked)
		{
			m_stopped = true;
			return;
		}
		
		// Resetting drag on every step undoes an earlier stop, so the car only stays frozen while
		// the conditions below keep holding.
		rigidbody.drag = 0;
		m_stopped = false;
		// Stopping
		if(motor == 0)
		{
			float stoppingExponent = 4f;
			float stoppingSpeed = 0.25f;
			float slowingSpeed = 4f;

			
			var speed = rigidbody.velocity.magnitude;
			if(speed < stoppingSpeed)
			{
				m_stopped = true;
				rigidbody.drag = float.MaxValue;
			}
			else if(speed < slowingSpeed)
			{
				var ratio = 1f - (speed / slowingSpeed);
				rigidbody.AddForce(rigidbody.velocity * -Mathf.Pow(ratio, stoppingExponent), ForceMode.VelocityChange);
			}
		}
	}
	
	void FixedUpdate_ApplyDrag(float speed)
	{		
		// Overspeed force
		if(speed > maxSpeed)
		{
			var velocity = transform.forward * speed;
			rigidbody.AddForce(-velocity * rigidbody.mass);
		}
	}
	
	/// <summary>
	/// The torque axis turns the car's up vector toward world up. Its strength scales with 1 minus
	/// the cosine of the tilt: 0 when upright and 1 at 90 degrees.
	/// </summary>
	void FixedUpdate_ApplyButteredToastForce()
	{
		var upward = transform.up;
		var worldUpward = Vector3.up;
		var tilt = Vector3.Cross(upward, worldUpward);
		var tiltByMagnitude = State.butteredToastForce * (1.0f - Vector3.Dot(upward, worldUpward));
		rigidbody.AddTorque(tilt * tiltByMagnitude * rigidbody.mass);
	}
	
	/// <summary>
	/// Averages the RPM over all wheels and returns before updating the engine when there are none.
	/// Torque is split evenly over every wheel, so 400 over four wheels gives 100 each. Torque is
	/// zeroed when the car is at max speed or when no wheel touches the ground.
	/// </summary>
	void FixedUpdate_ApplyEngineTorque(float speed)
	{
		float averageRPM = 0;
		int realCount = config.rearWheelColliders.Count + config.frontWheelColliders.Count;
		if(realCount == 0)
			return;
		
		foreach(var wheel in config.rearWheelColliders)
		{
			averageRPM += wheel.rpm;
		}
		foreach(var wheel in config.frontWheelColliders)
		{
			averageRPM += wheel.rpm;
		}
		averageRPM /= realCount;

		engine.Update(State.engineConfig, motor, averageRPM);

		// Only if grounded
		bool grounded = false;
		foreach(var wheel in config.frontWheelColliders)
		{
			if(grounded)
				break;
			grounded |= wheel.isGrounded;
		}
		foreach(var wheel in config.rearWheelColliders)
		{
			if(grounded)
				break;
			grounded |= wheel.isGrounded;
		}

		if(speed < maxSpeed && grounded)
		{
			foreach(var wheel in config.rearWheelColliders)
			{
				wheel.motorTorque = engine.engineTorque / realCount;
			}
			foreach(var wheel in config.frontWheelColliders)
			{
				wheel.motorTorque = engine.engineTorque / realCount;
			}
		}
		else
		{
			foreach(var wheel in config.rearWheelColliders)
			{
				wheel.motorTorque = 0;
			}
			foreach(var wheel in config.frontWheelColliders)
			{
				wheel.motorTorque = 0;
			}
		}
	}

	void FixedUpdate_ApplySteering(float speed)
	{
		// Clamped, so reversing counts as 0 and speeds at or above maxSpeed count as 1 when the
		// steering config picks the angle.
		float speedFactor = Mathf.Clamp01(speed / maxSpeed);
		
		foreach(var wheel in config.frontWheelColliders)
		{
			wheel.steerAngle = State.steeringConfig.GetSteerAngle(speedFactor) * steer;
		}
	}

	/// <summary>
	/// For each downforce entry, the absolute body-local velocity along its basis scales its
	/// forceRatio vector, and the results are summed. The sum is then scaled by how closely it
	/// points along the body's down axis (0 when it points away), multiplied by mass and applied in
	/// body space.
	/// </summary>
	void FixedUpdate_ApplyDownforce()
	{
		Vector3 force = Vector3.zero;
		foreach(var d in State.downforces)
		{
			force += Mathf.Abs(Vector3.Dot(config.mainBody.transform.InverseTransformDirection(config.mainBody.velocity), d.basis)) * d.forceRatio;
		}
		var axis = -config.mainBody.transform.up;
		var axisForce = (force * Mathf.Clamp01(Vector3.Dot(axis, force.normalized)));
		var final = axisForce * config.mainBody.mass;
		config.mainBody.AddRelativeForce(final);
	}
}
