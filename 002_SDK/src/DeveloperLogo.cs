/*
 * Plays a fixed sequence of startup logo entries on this object. Begin activates it and runs
 * logo_process, which walks sequence in order, hides both display objects before each entry, and
 * waits on the coroutine that matches the entry's type before moving on. A still-image entry loads
 * its texture from Resources, shows it for duration seconds or until a tap when skipping is
 * allowed, then unloads it. isDone turns true one frame after the last entry, so callers poll it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using UnityEngine;


/// <summary>
/// One entry in the logo sequence: duration is in seconds, and isSkip lets a tap, click or Escape
/// end a still image early.
/// </summary>
[Serializable]
public class DeveloperLogoRerouce {
	public enum DeveloperLogoResourceType {
		StllImage,
		SpriteStudio,
	}
	public DeveloperLogoResourceType type;
	public string resourcePath;
	public string resourceInfo;
	public float duration;
	public bool isSkip;
}


public class DeveloperLogo : MonoBehaviour {
	public bool isDone { get; private set; }

	public DeveloperLogoRerouce[] sequence;

	public SsSprite ssanime;
	public Sprite stillsprite;

	/// <summary>
	/// Moves the object to the main camera's position and hides it until Begin is called.
	/// </summary>
	public void Start() {
		transform.position = Camera.main.transform.position;
		gameObject.SetActive(false);
	}

	public void Begin(int type) {
		isDone = false;
		gameObject.SetActive(true);
		StartCoroutine(logo_process(type));
	}

	private IEnumerator logo_process(int type) {
		int proc = 0;
		// A null sequence skips straight to hiding both displays and setting isDone.
		while(sequence != null && proc < sequence.Length) {
			DeveloperLogoRerouce res = sequence[proc];
			ssanime.gameObject.SetActive(false);
			stillsprite.gameObject.SetActive(false);
			if (res.type == DeveloperLogoRerouce.DeveloperLogoResourceType.StllImage) {
				yield return StartCoroutine(logo_stillimage(res));
			} else if (res.type == DeveloperLogoRerouce.DeveloperLogoResourceType.SpriteStudio) {
				yield return StartCoroutine(logo_spritestudio(res));
			}
			proc++;
		}
		ssanime.gameObject.SetActive(false);
		stillsprite.gameObject.SetActive(false);
		yield return null;
		isDone = true;
		yield break;
	}

	/// <summary>
	/// True for any touch currently on screen, a left mouse press this frame, or Escape pressed
	/// this frame.
	/// </summary>
	private bool istap() {
		if(Input.touchCount > 0) {
			return true;
		} 
		if (Input.GetMouseButtonDown(0)) {
			return true;
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			return true;
		}
		return false;
	}

	private IEnumerator logo_stillimage(DeveloperLogoRerouce res) {
		Texture2D tex = Resources.Load<Texture2D>(res.resourcePath);
		// A missing texture ends the entry at once, so the sequence moves on without a pause.
		if (tex == null) {
			yield break;
		}
		stillsprite.gameObject.SetActive(true);
		stillsprite.SetTexture(tex);
		stillsprite.SetUVs(new Rect(0, 0, 1, 1));

		float duration = 0;
		// Elapsed time is added before the skip check, so with duration 2 at about 60 fps the
		// image shows for roughly 120 frames.
		while(duration < res.duration) {
			duration += Time.deltaTime;
			if (res.isSkip && istap()) {
				break;
			}
			yield return null;
		}
		Resources.UnloadAsset(tex);
		yield return null;
		yield break;
	}

	private IEnumerator logo_spritestudio(DeveloperLogoRerouce res) {
		ssanime.gameObject.SetActive(true);
		yield return null;
		yield break;
	}



}
