/*
 * Tracks the player car's stunt state each frame and turns it into boost energy, grid cash and
 * on-screen trick text. Update finds the car by its "Player" tag, refreshes the air, slide,
 * air-turn and two-wheel timers, then handles boost input. A coroutine started in Start reads
 * those timers at the end of each frame, sums a fill rate and passes it to AddBoostEnergy.
 * AddBoostEnergy keeps energy in 0..1 and converts any overflow above 1 into grid cash, up to the
 * race's cap. GetAlerts and GetTricks read the shared flags for display, power-zone enter and exit
 * calls add energy and track the current zone, and the static Instance is set in OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerStats : MonoBehaviour {
	/// <summary>
	/// Pairs a label with a detail string, and is returned to display code by GetAlerts and
	/// GetTricks.
	/// </summary>
	public struct Trick {
		public string name;
		public string message;
		
		public Trick(string name, string message) {
			this.name = name;
			this.message = message;
		}
	}
	
	/// <summary>
	/// Energy drained per second while boosting, divided by the car's boost efficiency factor; with
	/// a factor of 1, a full bar of 1.0 empties in 4 seconds if nothing refills it.
	/// </summary>
	private const float boostDrainRate = 0.25f;
	/// <summary>
	/// Per-second fill rates for each active trick; they add together, so all four at once fill 0.5
	/// per second.
	/// </summary>
	private const float jumpBoostFillRate = 0.125f;
	private const float slideBoostFillRate = 0.125f;
	private const float airTurnBoostFillRate = 0.125f;
	private const float twoWheelsBoostFillRate = 0.125f;
	/// <summary>
	/// Scales the trick fill rate while boosting, so tricks refill at only 15% of their usual rate.
	/// </summary>
	private const float fillWhileBoostingFactor = 0.15f;
	
	/// <summary>
	/// Grid cash per unit of energy above the 1.0 cap; an overflow of 0.01 gives (int)(0.01 * 2000)
	/// = 20.
	/// </summary>
	private const float toGridExchangeRate = 2000.0f;
	
	
	
	public PKEvent onRaceFinished;
	
	public PKEvent onBoostReady;
	public PKEvent onBoostNotReady;
	public PKEvent onStartBoostFilling;
	public PKEvent onStopBoostFilling;
	
	public PKEvent onStartSellToGrid;
	public PKEvent onStopSellToGrid;
	
	/// <summary>
	/// Kept in 0..1 by AddBoostEnergy; boosting can start once this is above 0.1.
	/// </summary>
	public float boostEnergy = 0.0f;
	
	public GameObject playerCar = null;
	
	
	
	/// <summary>
	/// Holds the previous frame's canBoost, so onBoostReady and onBoostNotReady fire only when the
	/// value changes.
	/// </summary>
	private bool couldBoostLastFrame = false;
	private bool canBoost = false;
	private bool isSellingToGrid = false;
	/// <summary>
	/// Set once the grid cash cap is reached and not cleared in this class; it makes GetAlerts show
	/// the max message instead of the selling one.
	/// </summary>
	private bool isGridCashMaxedOut = false;
	
	private bool isBoosting = false;
	private bool isBoostFilling = false;
	
	/// <summary>
	/// Records which tricks added to the fill rate on the last coroutine pass; GetTricks reports
	/// only these.
	/// </summary>
	private bool boostFillJump = false;
	private bool boostFillSlide = false;
	private bool boostFillAirTurn = false;
	private bool boostFillTwoWheels = false;
	
	/// <summary>
	/// Trick timers in seconds, each reset when its condition ends; currentAirTurnAngle keeps the
	/// last angle recorded above 30 degrees.
	/// </summary>
	private float currentAirTime = 0.0f;
	private float currentSlideTime = 0.0f;
	private float currentAirTurnTime = 0.0f;
	private float currentAirTurnAngle = 0.0f;
	private float currentTwoWheelTime = 0.0f;
	
	/// <summary>
	/// Car's forward direction, captured while it is grounded; the air-turn angle is measured
	/// against it.
	/// </summary>
	private Vector3 lastGroundDir;
	
	/// <summary>
	/// Zone that has been drained and not yet left; only OnExitPowerZone for that same zone clears
	/// it.
	/// </summary>
	private RacePowerZone inPowerZone = null;
	private int soldToGridTotal = 0;
	
	private bool playerHasAccelerated = false;
	
	public int GetGridCash()
	{
		return this.soldToGridTotal;
	}
	
	/// <summary>
	/// The PlayerStats most recently enabled, assigned in OnEnable.
	/// </summary>
	public static PlayerStats Instance
	{
		get
		{
			return instance;
		}
	}
	
	/// <summary>
	/// Zero-based index of the player's RaceCompeditor in the controller's Compeditors array, or -1
	/// from Array.IndexOf if it is absent; playerCar must already be set.
	/// </summary>
	public int Place
	{
		get
		{
			RaceCompeditor pc = playerCar.GetComponent<RaceCompeditor>();
			return Array.IndexOf(pc.Controller.Compeditors, pc);
		}
	}
	
	/// <summary>
	/// Returns false until the player car has been found.
	/// </summary>
	public bool IsFinished
	{
		get
		{
			if(playerCar) {
				RaceCompeditor pc = playerCar.GetComponent<RaceCompeditor>();
				return pc.IsFinished;
			} else
				return false;
		}
	}
	
	public bool IsBoostFilling
	{
		get
		{
			return this.isBoostFilling;
		}
	}
	
	public bool IsBoosting
	{
		get
		{
			return this.isBoosting;
		}
	}
	
	public bool IsSellingToGrid
	{
		get
		{
			return this.isSellingToGrid;
		}
	}
	
	private static PlayerStats instance;
	

	public void OnEnable()
	{
		instance = this;
	}
	
	public void Start()
	{
		StartCoroutine(BoostFillCoroutine());
	}
	
	public void Update()
	{
		// The car is looked up by tag every frame until one exists; until then the timers and
		// boost logic do not run.
		if (this.playerCar == null)
			this.playerCar = GameObject.FindGameObjectWithTag ("Player");
		
		if (this.playerCar == null)
			return;


		// Stop updating once the race is over (the car's drag is maxed out then).
		CarBehaviour carBehaviour = playerCar.GetComponent<CarBehaviour> ();
		if (carBehaviour.rigidbody.drag == float.MaxValue)
			return;
			
		// Update Trick vars
		Update_CurrentAirTurnTime();
		// Timers are refreshed before Update_Boost, and the fill coroutine reads them later in the
		// same frame after rendering.
		Update_CurrentSlideTime();
		Update_CurrentAirTime();
		Update_CurrentTwoWheelTime();
		
		// Update boost
		Update_Boost();
	}
	
	/// <summary>
	/// Time grows while one or two wheels are grounded and resets once three or more are; with no
	/// wheels grounded the timer is left as it is, so it holds through a jump.
	/// </summary>
	private void Update_CurrentTwoWheelTime()
	{
		if (this.playerCar == null)
			return;
		
		CarSetupBehaviour car = playerCar.GetComponent<CarSetupBehaviour>();
		Rigidbody body = playerCar.rigidbody;
		
		if (car != null && body != null)
		{
			// Find out how many wheels are grounded
			int wheelsGrounded = 0;
			foreach (WheelCollider wc in car.frontWheelColliders)
			{
				if (wc.isGrounded) {
					++wheelsGrounded;
				}
			}
			foreach (WheelCollider wc in car.rearWheelColliders)
			{
				if (wc.isGrounded) {
					++wheelsGrounded;
				}
			}
			
			// One or two wheels, With one on replenishing the boost
			if (wheelsGrounded <= 2 && wheelsGrounded > 0) {
				this.currentTwoWheelTime += Time.deltaTime;
			} else if (wheelsGrounded > 2) {
				this.currentTwoWheelTime = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// While no wheel touches the ground, records the yaw between the current heading and the
	/// heading saved on the ground. Only angles over 30 degrees count; smaller airborne angles
	/// leave the time and angle unchanged.
	/// </summary>
	private void Update_CurrentAirTurnTime()
	{
		if (this.playerCar == null)
			return;
		
		CarSetupBehaviour car = playerCar.GetComponent<CarSetupBehaviour>();
		Rigidbody body = playerCar.rigidbody;
		
		if (car != null && body != null)
		{
			// Only record angles while airborn
			bool hasWheelContact = false;
			// Each loop stops at the first grounded wheel.
			for (int i = 0; !hasWheelContact && i < car.frontWheelColliders.Count; ++i)
			{
				hasWheelContact = car.frontWheelColliders[i].isGrounded;
			}
			for (int i = 0; !hasWheelContact && i < car.rearWheelColliders.Count; ++i)
			{
				hasWheelContact = car.rearWheelColliders[i].isGrounded;
			}
			
			// Measure angle
			Vector3 localDir = playerCar.transform.InverseTransformDirection(this.lastGroundDir);
			// Removing the local y component means pitching the nose up or down does not count as
			// turning.
			localDir.y = 0.0f;
			float angle = Vector3.Angle(Vector3.forward, localDir);
			
			// A zero flattened direction, such as the default lastGroundDir before anything is
			// saved, takes the grounded branch, which captures the current forward direction.
			if (localDir.sqrMagnitude > 0.0f && !hasWheelContact) {
				if (angle > 30.0f) {
					this.currentAirTurnAngle = angle;
					this.currentAirTurnTime += Time.deltaTime;
				}
			} else {
				this.lastGroundDir = playerCar.transform.forward;
				this.currentAirTurnTime = 0.0f;
				this.currentAirTurnAngle = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Air time builds only while every wheel is off the ground and returns to zero on any contact.
	/// </summary>
	private void Update_CurrentAirTime()
	{
		if (this.playerCar == null)
			return;
		
		CarSetupBehaviour car = playerCar.GetComponent<CarSetupBehaviour>();
		
		if (car != null) {
			bool hasWheelContact = false;
			for (int i = 0; !hasWheelContact && i < car.frontWheelColliders.Count; ++i)
			{
				hasWheelContact = car.frontWheelColliders[i].isGrounded;
			}
			for (int i = 0; !hasWheelContact && i < car.rearWheelColliders.Count; ++i)
			{
				hasWheelContact = car.rearWheelColliders[i].isGrounded;
			}
			
			
			// This feels like a hack, the smart thing to do is raycast each wheel below
			if (!hasWheelContact) {
				this.currentAirTime += Time.deltaTime;
			} else {
				this.currentAirTime = 0.0f;
			}
		}
	}
	
	/// <summary>
	/// Counts drift time while grounded and moving forward at more than 5 units per second, with
	/// the velocity more than 15 degrees off the heading; 10 units/s at 20 degrees counts. Any
	/// other state resets the timer.
	/// </summary>
	private void Update_CurrentSlideTime()
	{		
		CarSetupBehaviour car = playerCar.GetComponent<CarSetupBehaviour>();
		Rigidbody body = playerCar.rigidbody;
		
		if (car != null && body != null)
		{
			bool hasWheelContact = false;
			for (int i = 0; !hasWheelContact && i < car.frontWheelColliders.Count; ++i)
			{
				hasWheelContact = car.frontWheelColliders[i].isGrounded;
			}
			for (int i = 0; !hasWheelContact && i < car.rearWheelColliders.Count; ++i)
			{
				hasWheelContact = car.rearWheelColliders[i].isGrounded;
			}
			
			
			Vector3 relativeVelocity = playerCar.transform.InverseTransformDirection(body.velocity);
			relativeVelocity.y = 0.0f;
			float angle = Vector3.Angle(Vector3.forward, relativeVelocity);
			
			// A positive dot product leaves out reversing, which would otherwise register as a
			// large slide angle.
			if (Vector3.Dot(relativeVelocity, Vector3.forward) > 0.0f &&
				relativeVelocity.sqrMagnitude > 5.0f * 5.0f &&
				hasWheelContact &&
				angle > 15.0f) {
				this.currentSlideTime += Time.deltaTime;
			} else {
				this.currentSlideTime = 0.0f;
			}
		}
	}
	
	private void Update_Boost()
	{
		this.couldBoostLastFrame = this.canBoost;
		// The 0.1 threshold only sets whether a boost may start; once started, a boost continues
		// below it.
		this.canBoost = this.boostEnergy > 0.1f;
		
		if (this.canBoost && !this.couldBoostLastFrame)
			this.onBoostReady.Exec(this);
		else if (!this.canBoost && this.couldBoostLastFrame)
			this.onBoostNotReady.Exec(this);
		
		if (this.playerCar == null)
			return;
		
		// Sends StartBoost on the press that finds enough energy. Once boosting, it continues
		// until the button is released or energy reaches about zero, and then sends StopBoost.
		bool isBoostPressed = Input.GetButton("Fire1");
		if (!this.isBoosting && isBoostPressed && this.canBoost) {
			
			this.isBoosting = true;
			if(playerCar)
				playerCar.SendMessage("StartBoost");
			
		} else if (this.isBoosting) {
			if (!isBoostPressed || this.boostEnergy <= float.Epsilon) {
				this.isBoosting = false;
				if(playerCar)
					playerCar.SendMessage("StopBoost");
			}
		}
	}
	
	/// <summary>
	/// Runs after each rendered frame and scales by that frame's Time.deltaTime; while no car
	/// exists it keeps waiting frame by frame.
	/// </summary>
	private IEnumerator BoostFillCoroutine()
	{
		while (true)
		{
			do {
				yield return new WaitForEndOfFrame();
			} while (this.playerCar == null);
			
			float boostFillRate = 0.0f;
			
			// Check for jumping
			RaycastHit hitInfo = new RaycastHit();
			// A jump counts only while airborne with ground below the car more than 5 units away;
			// if the downward raycast hits nothing, no jump fill is given.
			this.boostFillJump = Physics.Raycast(playerCar.transform.position, Vector3.up * -1, out hitInfo) &&
				this.currentAirTime > 0.0f && hitInfo.distance > 5.0f;
			if (this.boostFillJump) {
				boostFillRate += jumpBoostFillRate;
			}
			
			// Check for sliding
			this.boostFillSlide = this.currentSlideTime > 0.5f;
			if (this.boostFillSlide) {
				boostFillRate += slideBoostFillRate;
			}
			
			// Check for air turning
			this.boostFillAirTurn = this.currentAirTurnAngle > 0.0f;
			if (this.boostFillAirTurn) {
				boostFillRate += airTurnBoostFillRate;
			}
			
			// 2 Wheel related boost charging
			this.boostFillTwoWheels = this.currentTwoWheelTime > 0.25f;
			if (this.boostFillTwoWheels) {
				boostFillRate += twoWheelsBoostFillRate;
			}
			
			bool boostFilling = boostFillRate > 0.0f;
			// Start and stop filling events fire only when the state changes, not on every frame.
			if (boostFilling != this.isBoostFilling) {
				if (boostFilling) {
					this.onStartBoostFilling.Exec(this);
				} else {
					this.onStopBoostFilling.Exec(this);
				}
			}
			this.isBoostFilling = boostFilling;
			
			// Two active tricks while boosting give 0.25 * 0.15 = 0.0375, minus 0.25 at an
			// efficiency factor of 1, for a net change of -0.2125 per second.
			if (isBoosting) {
				boostFillRate *= fillWhileBoostingFactor;
				
				CarBehaviour cb = playerCar.GetComponent<CarBehaviour>();
				boostFillRate -= boostDrainRate/cb.State.boostEfficiencyFactor;
			}
			
			AddBoostEnergy(boostFillRate * Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Adds energy from the fill coroutine and from power zones. From 0.98, adding 0.05 gives 1.03,
	/// so the 0.03 overflow becomes 60 cash and energy is clamped to 1. Only positive amounts sell;
	/// with no race config, the cap is int.MaxValue.
	/// </summary>
	public void AddBoostEnergy(float amount)
	{
		float newBoostEnergy = this.boostEnergy + amount;
		int maxGridCash = (RaceData.Instance != null && RaceData.Instance.raceConfigPrefab != null) ? RaceData.Instance.raceConfigPrefab.maxGridCash : int.MaxValue;
		
		if (newBoostEnergy >= 1.0f) {
			int cashAmount = (int)((newBoostEnergy - 1.0f) * toGridExchangeRate);
			// Once the cap has been reached, the flag is set and no further cash is added.
			if(soldToGridTotal >= maxGridCash)
			{
				isGridCashMaxedOut = true;
			}
			else if (amount > 0.0f) {
				// The clamp stops the total from going past the cap when a single overflow would
				// cross it.
				this.soldToGridTotal = Mathf.Clamp(this.soldToGridTotal + cashAmount, 0, maxGridCash);
				
				if (!this.isSellingToGrid) {
					this.onStartSellToGrid.Exec(this);
				}
				this.isSellingToGrid = true;
			}
		}
		// Selling stops on a call with no positive energy, such as a frame with no tricks or a
		// draining boost, or once the cap is reached.
		if (this.isSellingToGrid && (amount <= 0.0f || this.soldToGridTotal >= maxGridCash)) {
			this.isSellingToGrid = false;
			this.onStopSellToGrid.Exec(this);
		}
		
		this.boostEnergy = Mathf.Clamp01(newBoostEnergy);
	}
	
	/// <summary>
	/// The boost alert shows whenever energy is above 0.1; the max-cash message takes priority over
	/// the selling message.
	/// </summary>
	public List<Trick> GetAlerts()
	{
		var tricks = new List<Trick>();
		if (this.canBoost) {
			tricks.Add(new Trick("Boost Ready!", string.Empty));
		}
		
		if(this.isGridCashMaxedOut)
		{
			tricks.Add (new Trick("Max Power Sold"," "));
		}
		else if (this.isSellingToGrid) {
			tricks.Add(new Trick("Power To Grid", " "));
		}
		return tricks;
	}
	
	
	/// <summary>
	/// Trick entries appear only while filling. The detail is the timer × rate × 100, so 2 seconds
	/// of air time shows 25. Windsurf uses the air-turn time, not the angle.
	/// </summary>
	public List<Trick> GetTricks()
	{
		var tricks = new List<Trick>();
		if (this.isBoostFilling) {
			if (this.boostFillJump && this.currentAirTime > 0.0f) {
				tricks.Add(new Trick("Air Time", string.Format("{0:f}", this.currentAirTime * jumpBoostFillRate * 100.0f)));
			}
			if (this.boostFillSlide && this.currentSlideTime > 0.0f) {
				tricks.Add(new Trick("Drift", string.Format("{0:f}", this.currentSlideTime * slideBoostFillRate * 100.0f)));
			}
			if (this.boostFillAirTurn && this.currentAirTurnAngle > 0.0f) {
				tricks.Add(new Trick("Windsurf", string.Format("{0:f}", this.currentAirTurnTime * airTurnBoostFillRate * 100.0f)));
			}
			if (this.boostFillTwoWheels && this.currentTwoWheelTime > 0.0f) {
				tricks.Add(new Trick("Shocks", string.Format("{0:f}", this.currentTwoWheelTime * twoWheelsBoostFillRate * 100.0f)));
			}
		}
		
		// The zone entry is added while inside a drained zone, even when no trick is filling.
		if (this.inPowerZone != null) {
			tricks.Add(new Trick("Zone", inPowerZone.powerName));
		}
		return tricks;
	}
	
	
	/// <summary>
	/// Only an undrained zone gives energy; the zone gets OnPowerDrained first, and its energy can
	/// overflow into grid cash.
	/// </summary>
	public void OnEnterPowerZone(RacePowerZone pz)
	{
		if (!pz.drained) {
			this.inPowerZone = pz;
			this.inPowerZone.SendMessage("OnPowerDrained");
			this.AddBoostEnergy(pz.energy);
		}
	}
	
	/// <summary>
	/// Exiting a zone other than the one recorded is ignored, so only that zone is told to
	/// recharge.
	/// </summary>
	public void OnExitPowerZone(RacePowerZone pz)
	{
		if (this.inPowerZone == pz) {
			this.inPowerZone.SendMessage("OnBeginRecharge");
			this.inPowerZone = null;
		}
	}
	
	public void OnRaceFinished()
	{
		Debug.Log ("PlayerStats: OnRaceFinished");
		
		this.onRaceFinished.Exec(this);
	}
}
