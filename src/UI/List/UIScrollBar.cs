/*
 * Sizes and places a scrollbar thumb from line counts. ResizeScrollBar must run before
 * ScrollToPosition, because it sets the bar size and per-line step that positioning reads. The
 * serialized direction picks the one axis that is scaled and moved.
 */
using UnityEngine;

namespace UI.List
{
	public class UIScrollBar : MonoBehaviour
	{
		[SerializeField]
		private Direction direction;
		[SerializeField]
		private Transform  foreground;
		[SerializeField]
		private float      maxBarSize;
		public  float      minBarSize;

		private float movementStep;
		private float currentBarSize;

		
		void Awake ()
		{
			movementStep   = 0f;
			currentBarSize = maxBarSize;
		}


		void Start ()
		{
		}

		private enum Direction
		{
			Vertical,
			Horizontal
		}

		///<summary>
		///縦総行数、画面に写っている行数を指定するとスクロールバーの大きさを整える
		///</summary>
		public void ResizeScrollBar (float totalLines, float lineInView)
		{
			// Raising totalLines to at least lineInView keeps the ratio at or below 1 and the
			// step's denominator non-negative.
			totalLines = Mathf.Clamp (totalLines, lineInView, Mathf.Infinity);
			currentBarSize   = (lineInView * maxBarSize) / totalLines;
			currentBarSize   = Mathf.Clamp (currentBarSize, minBarSize, maxBarSize);

			if (totalLines == lineInView) {	//ちょうどピッタなら
				movementStep = 0f;  //必要ないので0クリア
			} else {										//スクロール必要なら
				// With maxBarSize 10, 5 lines in view and 20 in total, the bar is 2.5 and the step
				// is (10-2.5)/15 = 0.5 per line.
				movementStep = (maxBarSize - currentBarSize)/(totalLines - lineInView);  //移動幅を算出
			}

			if (direction == Direction.Horizontal) {
				//横は幅を変える
				Vector3 scale = foreground.localScale;
				scale.x = currentBarSize / maxBarSize;
				foreground.localScale = scale;

			} else {
				//縦は高さを変える
				Vector3 scale = foreground.localScale;
				scale.y = currentBarSize / maxBarSize;
				foreground.localScale = scale;
			}

		}


		public void ScrollToPosition (float pos)
		{
			if (direction == Direction.Vertical) {
				Vector3 newPos    = foreground.localPosition;
				// At pos 0 the thumb rests at one end; in the example above, pos 0 gives 3.75 and
				// pos 15 gives -3.75.
				newPos.y = ((maxBarSize - currentBarSize)/2f) - pos * movementStep;
				foreground.localPosition = newPos;
			} else if (direction == Direction.Horizontal) {
				Vector3 newPos    = foreground.localPosition;
				newPos.x = -((maxBarSize - currentBarSize)/2f - pos * movementStep);
				foreground.localPosition = newPos;
			}
		}


		public void SetActive (bool active)
		{
			gameObject.SetActive (active);
		}

		public bool GetActive ()
		{
			return gameObject.activeSelf;
		}

	}
}
