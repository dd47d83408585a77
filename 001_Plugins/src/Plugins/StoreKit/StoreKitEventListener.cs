/*
 * Declares a MonoBehaviour with no members, so it behaves exactly like its base class.
 */
using UnityEngine;
using Prime31;

public class StoreKitEventListener : MonoBehaviour
{
}
