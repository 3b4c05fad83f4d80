using UnityEngine;
using UnityEngineExtension;

/// <summary>
/// ボタン動作アニメーション制御
/// </summary>
[RequireComponent(typeof(BTButton))]
[RequireComponent(typeof(Animation))]
[AddComponentMenu("LKComponent/BTButton(with ButtonFlow)")]
public class ButtonFlowBTButton : ButtonFlowBase {}
