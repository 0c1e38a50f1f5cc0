/*
 * A component whose Start and Update have empty bodies, so it does nothing.
 */
using UnityEngine;

public class BlacknessController : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
