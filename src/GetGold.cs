/*
 * Plays a coin-burst effect. StartAni gathers the child coins, records their positions, collapses
 * them to the origin and hides them. The coroutine then pops the coins out to their recorded spots
 * and flies them to the gold counter, with sounds along the way, before destroying the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GetGold : MonoBehaviour {
	/// <summary>
	/// At least six curves are needed, because the integer Random.Range(0, 6) picks an index from 0
	/// to 5.
	/// </summary>
	public AnimationCurve[] animationCurve;
	List<GameObject> goldList = new List<GameObject>();
	List<Vector3> goldStartPos = new List<Vector3>();
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void StartAni() {
		foreach (Transform t in transform) {
			goldList.Add(t.gameObject);
			goldStartPos.Add(t.localPosition);
			
			t.localPosition = Vector3.zero;
			t.gameObject.SetActive(false);
		}
		
		StartCoroutine(coDoAni());
	}
	
	IEnumerator coDoAni() {
		yield return null;
		
		SoundManager.instance.playSound("gold2");
		
		yield return new WaitForSeconds(0.1f);
		
		SoundManager.instance.playSound("gold2");
		
		for (int i = 0; i < goldList.Count; i++) {
			goldList[i].gameObject.SetActive(true);
			TweenPosition tween = TweenPosition.Begin(goldList[i], 0.2f, goldStartPos[i]);
			tween.animationCurve = animationCurve[UnityEngine.Random.Range(0, 6)];
		}
		
		yield return new WaitForSeconds(0.3f);
		
		GameObject destGold = GameObject.Find("/GameManager/Asset/Gold");
		// A single target is computed from the first coin and shared by all coins; an object with
		// no children would throw here.
		Vector3 destPos = goldList[0].transform.InverseTransformPoint(destGold.transform.position);
		
		for (int i = 0; i < goldList.Count; i++) {
			TweenPosition tween = TweenPosition.Begin(goldList[i], 0.7f, destPos);
			tween.animationCurve = animationCurve[UnityEngine.Random.Range(0, 6)];
		}
		
		for (int i = 0; i < 2; i++) {
			yield return new WaitForSeconds(0.08f);
			SoundManager.instance.playSound("gold");
		}
		
		// This waits out the 0.7 s flight before the coins are hidden.
		yield return new WaitForSeconds(0.7f);
		
		for (int i = 0; i < goldList.Count; i++) {
			goldList[i].SetActive(false);
		}

		Destroy(gameObject);
	}
}
