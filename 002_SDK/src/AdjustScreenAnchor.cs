/*
 * Empty component class: attaching it adds no fields or behaviour.
 */
using UnityEngine;
using UnityEngineExtension;

public class AdjustScreenAnchor : MonoBehaviour
{
}
