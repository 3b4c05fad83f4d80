/*
 * Declares an empty component with no fields, state or behaviour.
 */
using UnityEngine;

public class GameSessionViewer : MonoBehaviour {

}
