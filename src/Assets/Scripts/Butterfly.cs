/*
 * Plays the one-shot "Flight" animation when an object tagged "Hamster" enters its trigger. Once
 * Flight stops playing, it returns to the "Idle" animation.
 */
using UnityEngine;

public class Butterfly : MonoBehaviour {

	public Animation m_butterflyAnim;

	private enum ButterflyState { 
		IDLE,
		FLY_AWAY
	};
	private ButterflyState m_state;

	public void FlyAway() {
		// This guard keeps repeated triggers from restarting Flight while it is still playing.
		if(m_state != ButterflyState.FLY_AWAY) {
			ChangeState(ButterflyState.FLY_AWAY);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		UpdateState();
	}

	void UpdateState () {
		switch(m_state) {
		case ButterflyState.IDLE:
			break;
		case ButterflyState.FLY_AWAY:
			// Polled each frame, so the return to Idle happens on the first frame after the clip
			// ends.
			if(m_butterflyAnim.IsPlaying("Flight") == false) {
				ChangeState(ButterflyState.IDLE);
			}
			break;
		}
	}

	void ChangeState(ButterflyState newState) {
		m_state = newState;

		switch(m_state) {
		case ButterflyState.IDLE:
			m_butterflyAnim.Play("Idle");
			break;
		case ButterflyState.FLY_AWAY:
			m_butterflyAnim.Play("Flight");
			break;
		}
	}

	void OnTriggerEnter(Collider col) {
		if(col.tag == "Hamster") {
			FlyAway();
		}
	}


}
