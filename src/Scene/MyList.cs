/*
 * Unity components for a list in the option menu. Each item detects mouse clicks by raycasting the
 * click through the tagged TK2D camera against its own collider. On a hit it asks the ancestor
 * list to move focus to its index, then has the name-tag menu show the student at that list's
 * current focus index. Items also hold text, focus-sprite visibility, a displaying flag and a
 * student record; the scroll bar only holds a knob transform.
 */
using System;
using UnityEngine;

namespace Scene
{
	namespace OptionMenu
	{

		public class MyListItem : MonoBehaviour
		{
			public BoxCollider thisCollider;
			private MyList myList;
			private MyGridItem myGridItem;
			private Camera camera;
			private NameTagListMenu nameTagListMenu;

			public float width_;

			public float height_;
		
			public tk2dTextMesh item_text_;

			public tk2dStaticSpriteBatcher forcus_sprite_batch_;

			
			public NameTagListMenu.NameTagListClass.Student student_;

			public String cursor_focus_sprite_name_ = "common_select";
			
			public String cursor_unfocus_sprite_name_ = "common_window_03";
			
	
			[SerializeField]private bool forcus_ = false;

			[SerializeField]private bool displaying = false;

			void Start()
			{
				// Collaborators are found by fixed hierarchy depth (list three parents up, grid
				// item one up, menu six up), so reparenting an item breaks these lookups.
				myList = transform.parent.parent.parent.GetComponent<MyList>();
				myGridItem = transform.parent.GetComponent<MyGridItem>();
				camera = GameObject.FindWithTag("TK2D_Camera").GetComponent<Camera>();
				nameTagListMenu = transform.parent.parent.parent.parent.parent.parent.GetComponent<NameTagListMenu>();
			}

			
			public void OnTouched()
			{
				// LastIndexOf gives this item's position in the grid item's list, or -1 if it is
				// absent.
				myList.MoveItembyIndex(myGridItem.name_list_item.LastIndexOf(this));
				// The focus index is read after MoveItembyIndex, so the info shown follows the new
				// focus.
				nameTagListMenu.DisplayStudentInfo(nameTagListMenu.name_tag_list_.CurrentForcusListIndex);
			}
			
			void Update()
			{
				if (Input.GetMouseButtonDown(0))
				{
					Ray ray = camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					// Only hits within 100 units along the ray count.
					if (thisCollider.Raycast(ray, out hit, 100.0f))
					{
						OnTouched();
						AudioSystem.Instance().PlaySystem(AudioSystem.SystemClip.kCursor);
					}
				}
			}

			public String ItemText
			{
				get { return item_text_.text; }
				set
				{ 
					item_text_.text = value;
					// Commit rebuilds the tk2d text mesh so the new text appears.
					item_text_.Commit();
				}
			}

			private bool IsForcusing
			{
				get { return forcus_; }
				set { forcus_ = value; }
			}
			
			
			public void ForcusItem(bool is_forcusing_)
			{
				// With no sprite batch assigned, the focus flag is left unchanged too.
				if (forcus_sprite_batch_ != null)
				{
					IsForcusing = is_forcusing_;
					if(is_forcusing_)
					{
						forcus_sprite_batch_.GetComponent<MeshRenderer>().enabled = true;
					}
					else
					{
						forcus_sprite_batch_.GetComponent<MeshRenderer>().enabled = false;
					}
				}
			}
			
			public void HideFocus()
			{
				// Unlike ForcusItem(false), this leaves forcus_ as it was.
				forcus_sprite_batch_.GetComponent<MeshRenderer>().enabled = false;
			}
			
			
			
			public bool Displaying
			{
				get { return displaying; }
				set { displaying = value; }
			}

			public NameTagListMenu.NameTagListClass.Student Student
			{
				get { return student_; }
				set { student_ = value; }
			}
		}

		public class MyScrollBar : MonoBehaviour {

			public 	Transform nob_bar_;

			// Use this for initialization
			void Start () {

			}
		
			// Update is called once per frame
			void Update () {
			
			}
		}
	}
}
