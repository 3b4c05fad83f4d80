using UnityEngine;

/// <summary>
/// UIButton with ボタンフロー機能.
/// タッチ時・ボタン状態以外のアニメーション再生
/// ボタンを有効にが遷移となるUIButton拡張
/// </summary>
[AddComponentMenu("LKComponent/RadioButton(with ButtonFlow)")]
[RequireComponent(typeof(UIRadioBtn))]
public class ButtonFlowRadioBtn : ButtonFlowBase {}
