/*
 * Shows the text asset, minus its first charactersToCut characters, in this object's
 * TextMeshProUGUI; it also runs in edit mode.
 */
using TMPro;
using UnityEngine;

[ExecuteAlways]
public class TextInGame : MonoBehaviour
{
	public TextAsset textAsset;
	public int charactersToCut;

	void Start()
	{
		string txt = textAsset.text;
		// For example, "abcdef" with 2 gives "cdef"; a cut longer than the text throws.
		txt = txt.Substring(charactersToCut, txt.Length - charactersToCut);

		GetComponent<TextMeshProUGUI>().text = txt;
	}
}
