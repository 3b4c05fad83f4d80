/*
 * Loads every asset under a Resources path and keeps its materials, texture and UV text asset for
 * lookup by font type. Load must run before the getters, which return null until then; GetTexture
 * and GetUVAsset ignore the type, and Release drops all references and unloads the loaded assets.
 */
using UnityEngine;

/**
 * フォントリソースクラス
 */
public sealed class FontResource
{
	private TextAsset	res_textuv = null;			//!< UVファイル
	private Texture2D 	res_texture = null;			//!< 設定ファイル
	private Material[] 	res_material = null;		//!< フォントマテリアル
	private Object[] 	res_objects = null;			//!< クリーンアップ用リソース

	/**
	 * マテリアル名変換テーブル
	 * @return	フォントマテリアル
	 */
	public string ToMaterialName(FontType type)
	{
		if (type == FontType.Normal) {
			return "normal";
		} else if (type == FontType.Inverse) {
			return "inverse";
		}
		return string.Empty;
	}

	/**
	 * 種別からマテリアルを返す
	 * @return	フォントマテリアル
	 */
	public Material GetMaterial(FontResource.FontType type)
	{
		if(res_material == null) return null;
		string	name = ToMaterialName(type);

		// Matches by exact material name, so the materials under the path must be named normal or
		// inverse; no match returns null.
		for (int i = 0; i < res_material.Length; ++i) {
			if (res_material[i].name == name) {
				return res_material[i];
			}
		}
		return null;
	}

	/**
	 * テクスチュア取得
	 * @return 取得テクスチュア
	 */
	public Texture2D GetTexture(FontResource.FontType type)
	{
		return res_texture;
	}

	/**
	 * UV情報取得
	 * @return 取得UV
	 */
	public TextAsset GetUVAsset(FontResource.FontType type)
	{
		return res_textuv;
	}
	
	/**
	 * @brief ロード
	 * @param path	ロードするpath
	 */
	public LoadState Load(string path)
	{
		Object[] fres_obj = Resources.LoadAll(path);
		// An empty or missing folder gives ERROR and leaves any earlier resources in place.
		if(fres_obj == null || fres_obj.Length <= 0 ) return LoadState.ERROR;
	
		int tex_cnt = 0;			//テクスチャ数
		int mat_cnt = 0;			//マテリアル数
		int tex_uv = 0;			//UVファイル数

		for( int i = 0; i < fres_obj.Length; ++i ) {		//3種別の数を数える
			if(fres_obj[i] is Material) {
				mat_cnt++;
			}else if(fres_obj[i] is Texture2D) {
				tex_cnt++;
			}else if(fres_obj[i] is TextAsset) {
				tex_uv++;
			}
		}
		
		//取得リソース分のデータを確保
		res_material = new Material[mat_cnt];

		tex_cnt = 0;
		mat_cnt = 0;
		tex_uv = 0;
		// The first pass only sizes the material array; here, if several textures or text assets
		// are present, the last one in load order is kept.
		for( int i = 0; i < fres_obj.Length; ++i )
		{
			TextAsset text_asset = fres_obj[i] as TextAsset;
			if(text_asset != null) {
				//UVファイル確保
				res_textuv = text_asset;
				tex_uv++;
			} else {
				Material fmat = fres_obj[i] as Material;
				if(fmat != null) {
					//マテリアル確保
					res_material[mat_cnt] = fmat;
					mat_cnt++;
				} else {
					Texture2D fres_tex = fres_obj[i] as Texture2D;
					if(fres_tex != null) {
						//テクスチャ確保
						res_texture = fres_tex;
						tex_cnt++;
					}
				}
			}
		}
		// The full list is kept so Release can unload every loaded asset, not only the three kinds
		// stored.
		res_objects = fres_obj;
		return LoadState.COMPLETE;
	}

	/**
	 * @brief リリース
	 */
	public void Release()
	{
		if( res_textuv != null ) {
			res_textuv = null;
		}

		if(res_material != null) {
			for( int i = 0; i < res_material.Length; ++i ) {
				res_material[i] = null;						//マテリアルは__resourceに含まれるためここでは解放しない
			}
			res_material = null;
		}

		if( res_texture != null ) {
			res_texture = null;
		}
		
		if( res_objects != null ) {
			for( int i = 0; i < res_objects.Length; ++i ) {
				// GameObjects, Components and ScriptableObjects are only dereferenced, not passed
				// to Resources.UnloadAsset.
				if(	res_objects[i] as ScriptableObject == null &&
					res_objects[i] as Component == null &&
					res_objects[i] as GameObject == null ) {
					Resources.UnloadAsset(res_objects[i]);
				}
				res_objects[i] = null;
			}
			res_objects = null;
		}
	}
	
	/// フォントタイプ定義
	public enum FontType {
		Normal,		//!< 標準
		Inverse,	//!< 反転
		INVALID,	//!< 無効値
	};
}
