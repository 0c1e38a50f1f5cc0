using UnityEngine;


/// <summary>
/// Holds no state, and its empty Start and Update do nothing each frame.
/// </summary>
public class ExampleObjectWithXEditor : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
