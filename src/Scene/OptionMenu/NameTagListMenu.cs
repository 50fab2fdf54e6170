using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scene.OptionMenu
{
	/// <summary>
	/// The name-tag list: the students in their list, which one has the focus, which filter the shoulder buttons
	/// change, and the info panel of one student.
	/// </summary>
	public class NameTagListMenu : MonoBehaviour
	{
		/// <summary>What the L and R shoulder buttons act on: the list itself or one of its filters.</summary>
		public enum NameTagForcusOn
		{
			List,
			Grade,
			Class,
		}

		/// <summary>The list's data classes.</summary>
		[Serializable]
		public class NameTagListClass
		{
			[Serializable]
			public class Student
			{
				public string name_ = "";
				public string profile_ = "";
			}
		}

		/// <summary>The filter state: what the shoulder buttons change.</summary>
		[Serializable]
		public class NameTagData
		{
			public NameTagForcusOn forcus_on_ = NameTagForcusOn.List;

			public void SetForcusOn(NameTagForcusOn forcus_on)
			{
				forcus_on_ = forcus_on;
			}
		}

		/// <summary>The students listed, in order, and the list index that has the focus.</summary>
		[Serializable]
		public class NameTagList
		{
			public List<NameTagListClass.Student> students_ = new List<NameTagListClass.Student>();
			[SerializeField]
			int current_forcus_list_index_;

			public int CurrentForcusListIndex
			{
				get { return current_forcus_list_index_; }
				set { current_forcus_list_index_ = value; }
			}
		}

		public NameTagData name_tag_data_ = new NameTagData();
		public NameTagList name_tag_list_ = new NameTagList();

		[SerializeField]
		tk2dTextMesh student_name_text_;
		[SerializeField]
		tk2dTextMesh student_profile_text_;

		/// <summary>Shows the student at list index in the info panel; an index outside the list clears it.</summary>
		public void DisplayStudentInfo(int index)
		{
			List<NameTagListClass.Student> students = name_tag_list_.students_;
			NameTagListClass.Student student = (index >= 0 && index < students.Count) ? students[index] : null;
			student_name_text_.text = (student != null) ? student.name_ : "";
			student_name_text_.Commit();
			student_profile_text_.text = (student != null) ? student.profile_ : "";
			student_profile_text_.Commit();
		}
	}
}
