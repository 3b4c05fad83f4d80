/*
 * Declares a MonoBehaviour component with no fields or behavior.
 */
using UnityEngine;

public class DbgDummyRankingCreate : MonoBehaviour {

}
