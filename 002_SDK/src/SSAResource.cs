/*
 * Loads every asset under a Resources path and sorts the results into animation, material and
 * texture arrays. anmNames runs parallel to the animation array, which lets GetAnimation look
 * clips up by name. Release drops the references and unloads the plain assets.
 */
using UnityEngine;

public sealed class SSAResource 
{
	public string nameID { get; private set; }
	public int dataIndex;
	public string[] anmNames { get; private set; }
	
	/// <summary>
	/// Returns null for an unknown name; call only after a successful Load, since anmNames is null
	/// before it and after Release.
	/// </summary>
	public SsAnimation GetAnimation(string anmnam)
	{
		for(int i = 0; i < anmNames.Length; i++) {
			if(anmNames[i] == anmnam) {
				return res_animation[i];
			}
		}
		return null;
	}
	public LoadState Load(string name, string path) 
	{
		UnityEngine.Object[] objs = Resources.LoadAll(path);
		// An empty or missing path returns ERROR and leaves the previous contents untouched.
		if(objs == null || objs.Length <= 0) {
			return LoadState.ERROR;
		}
		
		int len;
		int cnt_tex = 0;
		int cnt_mat = 0;
		int cnt_anm = 0;
		// The first pass only counts each type so the arrays can be sized exactly; the second pass
		// fills them in object order.
		for(len = 0; len < objs.Length; len++) {
			if(objs[len] is Material) {
				cnt_mat++;
				continue;
			}
			if(objs[len] is Texture2D) {
				cnt_tex++;
				continue;
			}
			if(objs[len] is SsAnimation) {
				cnt_anm++;
				continue;
			}
		}
		anmNames = new string[cnt_anm];
		res_animation = new SsAnimation[cnt_anm];
		res_texture = new Texture2D[cnt_tex];
		res_material = new Material[cnt_mat];
		cnt_tex = 0;
		cnt_mat = 0;
		cnt_anm = 0;
		for(len = 0; len < objs.Length; len++) {
			SsAnimation anm = objs[len] as SsAnimation;
			if(anm != null) {
				anmNames[cnt_anm] = objs[len].name;
				res_animation[cnt_anm] = anm; 
				cnt_anm++;
				continue;
			}
			Material mat = objs[len] as Material;
			if(mat != null) {
				res_material[cnt_mat] = mat;
				cnt_mat++;
				continue;
			}
			Texture2D tex = objs[len] as Texture2D;
			if(tex != null) {
				res_texture[cnt_tex] = tex;
				cnt_tex++;
				continue;
			}
		}
		res_objects = objs;
		this.nameID = name;
		
		return LoadState.COMPLETE;
	}
	
	public void Release()
	{
		int i;
		if(res_animation != null) {
			for(i = 0; i < res_animation.Length; i++) {
				res_animation[i] = null;
			}
			res_animation = null;
		}
		if(res_material != null) {
			for(i = 0; i < res_material.Length; i++) {
				res_material[i] = null;
			}
			res_material = null;
		}
		if(res_texture != null) {
			for(i = 0; i < res_texture.Length; i++) {
				res_texture[i] = null;
			}
			res_texture = null;
		}
		if(res_objects != null) {
			for(i = 0; i < res_objects.Length; i++) {
				// Only plain assets such as textures and materials go to UnloadAsset;
				// ScriptableObject, Component and GameObject entries are only dereferenced.
				if(res_objects[i] as ScriptableObject == null
				 && res_objects[i] as Component == null
				 && res_objects[i] as GameObject == null) {
					Resources.UnloadAsset(res_objects[i]);
				}
				res_objects[i] = null;
			}
			res_objects = null;
		}
		nameID = null;
		anmNames = null;
	}
	
	private SsAnimation[] res_animation;
	private Texture2D[] res_texture;
	private Material[] res_material;
	private UnityEngine.Object[] res_objects;
	
	public static int AnimationDataCount;
}
