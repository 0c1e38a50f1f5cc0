using UnityEngine;

public class ChangeSibling : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Moves this object to the first sibling on Start, so in UI it draws behind its siblings.
		transform.SetAsFirstSibling();
	}
	
}
