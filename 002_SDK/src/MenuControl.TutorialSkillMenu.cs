using UnityEngine;

public partial class MenuControl : MonoBehaviour {
}
