/*
 * Spins this UI element around its forward axis by speed degrees per second.
 */
using UnityEngine;

class GUIElementRotation : MonoBehaviour
{
    RectTransform trans;
    [SerializeField] float speed = 1;

    void Awake()
    {
        trans = GetComponent<RectTransform>();
    }
	
    void Update()
    {
        trans.Rotate(Vector3.forward, Time.deltaTime * speed);
    }
}
