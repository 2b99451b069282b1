/*
 * Loads the character, effects and face textures for a character id from Resources at
 * "Character/{id}/{part}" and assigns each to its RawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialAttack : MonoBehaviour {

	const string path = "Character/{0}/{1}";
	public RawImage char_Texture;
	public RawImage effect_Texture;
	public RawImage face_Texture;

	public void SetInfo (string id) {
		string f_path = string.Format(path, id, "character");
		// An asset that is missing or not a Texture2D yields null.
		Texture2D ct_Texture = Resources.Load(f_path) as Texture2D;
		char_Texture.texture = ct_Texture;

		f_path = string.Format(path, id, "effects");
		Texture2D et_Texture = Resources.Load(f_path) as Texture2D;
		effect_Texture.texture = et_Texture;

		f_path = string.Format(path, id, "face");
		Texture2D ft_Texture = Resources.Load(f_path) as Texture2D;
		face_Texture.texture = ft_Texture;
	}
}
