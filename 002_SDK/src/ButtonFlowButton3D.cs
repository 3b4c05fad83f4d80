using UnityEngine;

/// <summary>
/// UIButton with ボタンフロー機能.
/// タッチ時・ボタン状態以外のアニメーション再生
/// ボタンを有効にが遷移となるUIButton拡張
/// </summary>
[AddComponentMenu("LKComponent/Button3D(with ButtonFlow)")]
[RequireComponent(typeof(UIButton3D))]
[RequireComponent(typeof(BoxCollider))]
public class ButtonFlowButton3D : ButtonFlowBase {}
