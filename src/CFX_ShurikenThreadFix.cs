/*
 * Each time it is enabled, mutes emission of all child particle systems, then next frame
 * re-enables and replays them, children included.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {

	private ParticleSystem[] systems;
	
	void OnEnable() {
		systems = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem ps in systems)
			ps.enableEmission=false;
		StartCoroutine("WaitFrame");
	}
	
	IEnumerator WaitFrame() {
		yield return null;
		foreach(ParticleSystem ps in systems){
			ps.enableEmission=true;
			ps.Play(true);
		}
	}
}
