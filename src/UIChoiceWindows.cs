using UnityEngine;
using Adventure;

/// <summary>
/// A yes/no window built from a prefab whose rows are ChoiceWindowItems (yes first). Once shown it fades in
/// (StartTransition) and then stands by; SetActiveConfirmation lights the chosen row and, after a short moment,
/// reports the choice through OnConfirmationCompleted.
/// </summary>
public class UIChoiceWindows : MonoBehaviour
{
	public delegate void ConfirmationCompleted(UIChoiceWindows windows, int index);

	enum State
	{
		kNone,
		kTransiting,
		kStandBy,
		kConfirming,
	}

	/// <summary>The rows, yes first.</summary>
	[SerializeField]
	ChoiceWindowItem[] items_;
	/// <summary>Seconds of the fade-in.</summary>
	[SerializeField]
	float transition_time_ = 0.2f;
	/// <summary>Seconds the chosen row stays lit before the choice is reported.</summary>
	[SerializeField]
	float confirmation_time_ = 0.2f;

	public ConfirmationCompleted OnConfirmationCompleted;

	State state_ = State.kNone;
	float elapsed_;
	int confirmed_index_;

	/// <summary>
	/// Loads the window prefab at path under Resources, puts a copy under parent (at the top when null) and
	/// writes the row texts. Null when there is no such prefab.
	/// </summary>
	public static UIChoiceWindows CreateWindow(string path, Transform parent, string yes, string no)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		if (prefab == null) {
			Debug.LogError("UIChoiceWindows: no prefab " + path);
			return null;
		}
		GameObject window = (GameObject)Instantiate(prefab, parent);
		UIChoiceWindows choice_windows = window.GetComponent<UIChoiceWindows>();
		string[] texts = { yes, no };
		for (int i = 0; i < choice_windows.items_.Length && i < texts.Length; ++i) {
			choice_windows.items_[i].SetText(texts[i] ?? "");
		}
		return choice_windows;
	}

	/// <summary>Faded in and waiting for a choice.</summary>
	public bool IsStandBy
	{
		get { return state_ == State.kStandBy; }
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public bool GetActive()
	{
		return gameObject.activeSelf;
	}

	public void StartTransition()
	{
		state_ = State.kTransiting;
		elapsed_ = 0.0f;
		SetAlpha(0.0f);
	}

	/// <summary>Lights row index (0 yes, 1 no) and reports it once the moment has passed.</summary>
	public void SetActiveConfirmation(int index)
	{
		state_ = State.kConfirming;
		elapsed_ = 0.0f;
		confirmed_index_ = index;
		for (int i = 0; i < items_.Length; ++i) {
			items_[i].SetIconActive(i == index);
		}
	}

	void OnDisable()
	{
		// Hidden, the window starts over with the next StartTransition.
		state_ = State.kNone;
	}

	void Update()
	{
		switch (state_) {
		case State.kTransiting:
			elapsed_ += Time.deltaTime;
			SetAlpha((transition_time_ > 0.0f) ? Mathf.Clamp01(elapsed_ / transition_time_) : 1.0f);
			if (elapsed_ >= transition_time_) {
				state_ = State.kStandBy;
			}
			break;
		case State.kConfirming:
			elapsed_ += Time.deltaTime;
			if (elapsed_ >= confirmation_time_) {
				state_ = State.kNone;
				for (int i = 0; i < items_.Length; ++i) {
					items_[i].SetIconActive(false);
				}
				if (OnConfirmationCompleted != null) {
					OnConfirmationCompleted(this, confirmed_index_);
				}
			}
			break;
		}
	}

	void SetAlpha(float alpha)
	{
		for (int i = 0; i < items_.Length; ++i) {
			items_[i].SetAlpha(alpha);
		}
	}
}
