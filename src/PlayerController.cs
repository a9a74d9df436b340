/*
 * Runs the player as a state machine: waiting and spinning, tackling along its facing, or bouncing
 * after breaking a block. Input and hits only request nextState, and ChangeState applies it, with
 * any entry action, at the start of the next Update. A block hit sets the score, moves the camera
 * and starts a bounce. A wall hit while tackling, or any hit while bouncing, ends the game.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;

public class PlayerController : MonoBehaviour 
{
	[Serializable] public class CircleCastParams{
		public Vector2 center;
		public float radius;
		public int checkCollisionNumPerFrame;
	}
	enum State{
		Stay,
		Tackle,
		Bound,
		None,
	}

	public GameObject crashEffect;
	public UIController ui;
	public CircleCastParams circleCastParams;
	public float moveSpeed;
	public float rotSpeed;
	public Vector2 boundFirstVelocity;
	public float boundAccelerationX;
	State state;
	State nextState;
	RaycastHit2D hitData;
	Vector2 velocity;
	float boundDirX;
	bool isInvincible;
	
	void Awake ()
	{
		state = State.Stay;
		nextState = State.None;
		boundDirX = 1.0f;
	}
	void Update ()
	{
		// Because ChangeState runs first, a request made this frame takes effect next frame.
		ChangeState();
		UpdateState();
	}
	void ChangeState()
	{
		if(nextState == State.None){
			return;
		}
		switch(state){
		case State.Stay:
			switch(nextState){
			case State.Tackle:
				velocity.y = moveSpeed;
				break;
			}
			break;
		case State.Tackle:
			switch(nextState){
			case State.Bound:
				StartBound();
				break;
			}
			break;
		case State.Bound:
			switch(nextState){
			case State.Tackle:
				StartTackle();
				break;
			}
			break;
		}
		// Transitions with no listed entry action still switch state.
		state = nextState;
		nextState = State.None;
	}
	void UpdateState()
	{
		switch(state){
		case State.Stay:
			Rotate();
			CheckStartTackle();
			break;
		case State.Tackle:
			// A tackle splits the move into substeps along the player's own up so fast moves do
			// not pass through blocks; a bounce uses one world-space step.
			MoveAndCheckCollision(circleCastParams.checkCollisionNumPerFrame, Space.Self);
			HitProcedureOnTackle();
			ResetHitData();
			break;
		case State.Bound:
			MoveAndCheckCollision(1, Space.World);
			Rotate();
			BoundAccel();
			CheckStartTackle();
			HitProcedureOnBound();
			ResetHitData();
			break;
		}
	}
	void MoveAndCheckCollision(int checkCollisionNum, Space space)
	{
		for(int i = 0; i < checkCollisionNum; i++){
			transform.Translate(1.0f/checkCollisionNum*velocity*Time.deltaTime, space);
			hitData = CircleHit();
			if(hitData){
				break;
			}
		}
	}
	void Rotate()
	{
		transform.Rotate(0, 0, boundDirX*rotSpeed*Time.deltaTime);
	}
	void StartTackle()
	{
		velocity = new Vector2(0, moveSpeed);
		boundDirX = 0.0f;
	}
	void StartBound()
	{
		// This is a component-wise product: boundDirX -1 with (2,5) gives velocity (-2,5).
		velocity = new Vector2(boundDirX, 1) * boundFirstVelocity;
	}
	void BoundAccel()
	{
		// Pulls x velocity back against the bounce direction every frame.
		velocity.x -= boundDirX*boundAccelerationX * Time.deltaTime;
	}
	void CheckStartTackle()
	{
		if(MyInput.Main()){
			nextState = State.Tackle;
		}
	}
	void HitProcedureOnTackle()
	{
		if(hitData){
			switch(hitData.transform.tag){
			case "Block":
				var playerAngle = this.transform.eulerAngles.z;
				Camera.main.GetComponent<CameraController>().Follow(hitData.transform.position.y);
				int newScore = 0;
				hitData.transform.GetComponent<BlockController>().DestroyMe(playerAngle, out newScore);
				ui.SetScore(newScore);
				// Below 180 degrees the bounce goes toward +x, otherwise toward -x.
				if(playerAngle < 180){
					boundDirX = 1.0f;
				}else{
					boundDirX = -1.0f;
				}
				nextState = State.Bound;
				// For 0.1 seconds CircleHit returns an empty hit, so the bounce cannot crash at
				// once.
				StartCoroutine(StartInvincible());		//サボり
				break;
			case "Wall":
				CrashProcedure(this.transform.eulerAngles.z);
				break;
			}
		}
	}
	void HitProcedureOnBound()
	{
		if(hitData){
			// The effect faces opposite the surface normal, measured from up.
			CrashProcedure(Vector2.SignedAngle(Vector2.up, -hitData.normal));
		}
	}
	void CrashProcedure(float crashAngleOfDegree)
	{
		Instantiate(crashEffect, this.transform.position, Quaternion.Euler(0, 0, crashAngleOfDegree));
		UIController.SetResultScore(ui.GetScore());
		GameController.SetIsGameOver(true);
		Destroy(this.gameObject);
	}
	RaycastHit2D CircleHit()
	{
		if(isInvincible){
			return new RaycastHit2D();
		}
		// Distance 0 makes this an overlap test at the offset centre.
		return Physics2D.CircleCast((Vector2)transform.position+circleCastParams.center, circleCastParams.radius, Vector2.right, 0);
	}
	void ResetHitData()
	{
		// Clearing stops one hit from being handled again next frame.
		this.hitData = new RaycastHit2D();
	}
	IEnumerator StartInvincible()		//判定消して一定時間後に戻す関数
	{
		isInvincible = true;
		yield return new WaitForSeconds(0.1f);
		isInvincible = false;
	}
}
