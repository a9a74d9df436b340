/*
 * Spawns the crash effect at a block, hands back the block's score through the out parameter, and
 * destroys the block; the generator sets that score beforehand.
 */
using UnityEngine;

public class BlockController : MonoBehaviour
{
	public GameObject crashEffect;
	private int score;

	public void SetScore(int blockScore){
		this.score = blockScore;
	}

	public void DestroyMe(float playerAngle, out int newScore){
		var effect = Instantiate(crashEffect, this.transform.position, Quaternion.identity);
		// Below 180 degrees the particles' x velocity is flipped; writing through the module copy
		// still changes the spawned system.
		if(playerAngle < 180){
			var vel = effect.GetComponent<ParticleSystem>().velocityOverLifetime;
			vel.xMultiplier *= -1;
		}
		newScore = this.score;
		Destroy(this.gameObject);
	}
}
