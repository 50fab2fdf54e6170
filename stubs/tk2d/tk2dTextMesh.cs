// Stand-in for 2D Toolkit's text mesh (tk2dTextMesh): text, colour and maxChars; the mesh shows the text as of the
// last Commit (or of Awake, when the mesh is first built).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string text_ = "";
	[SerializeField] Color color_ = Color.white;
	/// <summary>Characters the mesh shows at most; 0 (the default here, as scene files set none) shows all.</summary>
	[SerializeField] int maxChars_;
	string shown_;

	public string text { get { return text_; } set { text_ = value ?? ""; } }
	public Color color { get { return color_; } set { color_ = value; } }
	public int maxChars { get { return maxChars_; } set { maxChars_ = value; } }

	/// <summary>Not 2D Toolkit API: the text the mesh shows, as of the last Commit.</summary>
	public string CommittedText { get { return shown_ ?? ""; } }

	void Awake() { Commit(); }

	public void Commit()
	{
		shown_ = maxChars_ > 0 && text_.Length > maxChars_ ? text_.Substring(0, maxChars_) : text_;
	}
}
