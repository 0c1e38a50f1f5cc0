/*
 * Declares no members, so it carries no behaviour or data of its own.
 */
using UnityEngine;

public class RefreshOnDemand : MonoBehaviour {
}
