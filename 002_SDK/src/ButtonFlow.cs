using UnityEngine;
using UnityEngineExtension;

/// <summary>
/// ボタン動作アニメーション制御
/// </summary>
[RequireComponent(typeof(UIActionBtn))]
[RequireComponent(typeof(Animation))]
[AddComponentMenu("LKComponent/ActionButton(with ButtonFlow)")]
public class ButtonFlow : ButtonFlowBase {}
