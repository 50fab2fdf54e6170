/*
 * Lays out its direct children in local space, either filling rows left to right and stepping
 * down, or filling columns downward and stepping right, with capacityPerLine children per line.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIGrid : MonoBehaviour{
	public enum Direction{
		Vertical,
		Horizontal
	}
	public Direction direction;
	public Vector2 contentSpacing;
	public int capacityPerLine;
	public bool grid;

	void Update (){
		// The layout can run in the editor: setting grid lays out the children once and then
		// clears the flag.
		if(grid){
			DoGridding();
			grid = false;
		}
	}
	
	public void DoGridding (){
		Vector3 contentPosition = Vector3.zero;
		int count = 0;
		if(direction == Direction.Vertical){
			foreach(Transform child in transform){
				// With capacityPerLine 3 and spacing (10, 20), the children go to x = 0, 10, 20 at
				// y = 0, and the fourth goes to (0, -20); a capacity of 0 or less puts each child
				// on its own line.
				contentPosition.x = count * contentSpacing.x;
				child.localPosition = contentPosition;
				count++;
				if(count >= capacityPerLine){
					count = 0;
					contentPosition -= Vector3.up * contentSpacing.y;
				}
			}
		} else if(direction == Direction.Horizontal){
			foreach(Transform child in transform){
				contentPosition.y = -count * contentSpacing.y;
				child.localPosition = contentPosition;
				count++;
				if(count >= capacityPerLine){
					count = 0;
					contentPosition += Vector3.right * contentSpacing.x;
				}
			}
		}
	}
}
